/*
 * Shows one host's name and ping, colors the ping text by quality, and switches its toggle on when
 * the host matches ServerManager's current HostArea.
 */
using Managers;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    namespace ChooseServer
    {

        public class ServerInfoEntryView : UIView<HostInfo>
        {
            public Text m_pingText;
            public Text m_serverName;
            public Toggle m_toggleButton;
            public Color[] m_pingColors = new Color[3];

            public override void SetData(HostInfo data)
            {
                base.SetData(data);

                m_pingText.text = string.Format("PING {0}", m_data.m_ping);
                m_serverName.text = m_data.m_name;
                m_pingText.color = PingQualityColor();
                m_toggleButton.isOn = m_data.m_host == ServerManager.Instance.HostArea;
            }

            private Color PingQualityColor()
            {
                // A ping over 200 uses color 2, over 100 and up to 200 uses color 1, and anything
                // else uses color 0. For example, a ping of 150 picks m_pingColors[1]. The array
                // must hold at least three colors.
                if (m_data.m_ping > 200)
                {
                    return m_pingColors[2];
                }

                if (m_data.m_ping > 100)
                {
                    return m_pingColors[1];
                }

                return m_pingColors[0];
            }
        }

    }

}
