/*
 * Handles one carousel entry. Init spawns a tank model under the pivot's parent, marks the entry
 * owned when an owned item refers to its vehicle, and colours its header by level. LateUpdate then
 * spins owned models and moves each model between a small resting pose under the pivot and an
 * enlarged pose in front of the main camera, depending on the selection set by the list.
 */
using LevelObjects;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class VehicleListElement : MonoBehaviour
    {
        public Transform m_viewPivot;

        public Button m_startBtn;

        public Transform m_firstElement;
        public Transform m_endElement;

        public Image m_bgHeaderImage;
        public Text m_tankLevelText;
        public Color[] m_levelColors;

        private TankView m_view;

        private bool m_bIsActive;
        private VehicleList m_owner;
        private bool m_bIsSelected = false;

        public bool IsActive
        {
            get { return m_bIsActive; }
            set { m_bIsActive = value; }
        }

        public Button StartBtn
        {
            get { return m_startBtn; }
        }

        public Vector3 ViewPos
        {
            get { return m_viewPivot.position; }
        }

        public StaticData.vehicle Record { get; private set; }

        public void Init(StaticData.vehicle record, VehicleList owner, bool bShowLable)
        {
            m_owner = owner;
            Record = record;

            m_view = LevelObjects.Factory.Instance.InstanceTankView(Record.id.Value, m_viewPivot.parent);

            m_view.EnableParticles(false);

            foreach (var item in Allevik.RcClient.Instance.Rc.Items)
            {
                if (item.vehicle_id.Value == record.id.Value)
                {
                    m_bIsActive = true;
                    break;
                }
            }

            // Level 1 maps to the first colour; a level of 0, or one above the array length,
            // throws.
            m_bgHeaderImage.color = m_levelColors[record.level.Value - 1];

            m_tankLevelText.text = LocalizedText.GetText("LABLE.VEHICLE_LIST.LEVEL") + " " + record.level.Value;
            m_tankLevelText.gameObject.SetActive(bShowLable);
        }

        public void SetSelected(bool bSelected)
        {
            m_bIsSelected = bSelected;
        }

        private void Start()
        {
        }

        private void LateUpdate()
        {
            if (m_view == null)
            {
                return;
            }

            if (m_bIsActive)
            {
                // Owned models turn 35 degrees per second about their local Y axis.
                m_view.transform.localRotation *=
                    Quaternion.Euler(0f, 35f * Time.deltaTime, 0f);
            }

            if (!m_bIsSelected)
            {
                // The Lerp factor is 20 times the frame time: at 60 frames per second each frame
                // closes about a third of the gap to 70, and frames longer than 0.05 s snap to it,
                // since Lerp clamps the factor at 1.
                m_view.transform.localScale = Vector3.Lerp(m_view.transform.localScale,
                    new Vector3(70f, 70f, 70f), Time.deltaTime*20);
                m_view.transform.position = m_viewPivot.parent.position + new Vector3(0, -1f, 0f);
            }
            else
            {
                m_view.transform.localScale = Vector3.Lerp(m_view.transform.localScale,
                    new Vector3(120f, 120f, 120f), Time.deltaTime*6);
                // The selected model sits at a fixed world offset from the main camera, not from
                // its own pivot.
                m_view.transform.position = Camera.main.transform.position + new Vector3(0, -2f, 18f);
            }
        }
    }
}
