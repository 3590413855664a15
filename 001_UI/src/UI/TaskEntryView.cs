/*
 * Displays one task row (name, progress bar and text, reward and claim button) and claims the
 * reward through a server request. SetView loads the task's static data and caches it in m_data.
 * OnPushDone then uses m_data to send the finish request and, on success, to redraw the row from
 * the client's updated task state.
 */
using Allevik;
using Utils;
using MMO.Client.Unity.Operations;
using MMO.Common;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class TaskEntryView : MonoBehaviour
    {
        public Text m_name;
        public Transform m_normalContent;
        public Transform m_doneContent;
        public Transform m_getButtonContent;
        public Transform m_normalProgressContent;
        public Transform m_doneProgressContent;
        public Transform m_coinsRewardContent;
        public Text m_coinsRewardValue;
        public Transform m_moneyRewardContent;
        public Text m_moneyRewardValue;
        public Text m_progressTextValue;
        public Image m_progressImageValue;

        StaticData.tasks m_data;

        public void SetView(int taskId, int progress, bool isDone)
        {
            m_data = StaticDb.Instance.tasks[taskId];
            m_name.text = TextUtils.TaskName(m_data);
            m_normalContent.gameObject.SetActive(!isDone);
            m_doneContent.gameObject.SetActive(isDone);
            // Checked on the unclamped progress and regardless of isDone.
            m_getButtonContent.gameObject.SetActive(progress >= m_data.step_count.Value);
            m_normalProgressContent.gameObject.SetActive(!isDone);
            m_doneProgressContent.gameObject.SetActive(isDone);

            // The coins reward shows only when the task gives no money reward.
            m_coinsRewardContent.gameObject.SetActive(m_data.money_reward.Value <= 0);
            m_moneyRewardContent.gameObject.SetActive(m_data.money_reward.Value > 0);

            // Coins scale with the player's level. Example: coins_reward 10 at a level whose id is
            // 3 shows 30.
            m_coinsRewardValue.text = (m_data.coins_reward.Value * GetPlayerLevel()).ToString();
            m_moneyRewardValue.text = (m_data.money_reward.Value).ToString();

            // Example: step_count 5 and progress 7 show "5/5" and a full bar.
            progress = Mathf.Clamp(progress, 0, m_data.step_count.Value);
            
            m_progressTextValue.text = string.Format("{0}: {1}/{2}", LocalizedText.GetText("PROGRESS"), progress, m_data.step_count.Value);
            m_progressImageValue.fillAmount = (float)(progress) / m_data.step_count.Value;
        }

        public void OnPushDone()
        {
            UIManager.Instance().ShowProcess();
            Cl2Rc_TryToFinishTask.SendRequest(RcClient.Instance.Rc, m_data.id.Value, (handler, ret) =>
            {
                var h = (Cl2Rc_TryToFinishTask.Handler) handler;
                UIManager.Instance().HideProcess();
                // On failure the overlay is hidden and the row is left as it was.
                if (!h.Response.m_success) return;
                

                SetView(m_data.id.Value,
                    RcClient.Instance.Rc.Tasks[m_data.id.Value],
                    RcClient.Instance.Rc.DoneTasks.Contains(m_data.id.Value)
                    );
            });
        }

        private int GetPlayerLevel()
        {
            // Starts at key 1, which is used when no threshold is reached. Each entry whose xp
            // threshold the player's Xp meets sets the key, so the last such entry in the table's
            // enumeration order wins, and its id is returned.
            long currLevel = 1;
            foreach (var level in StaticDb.Instance.levelup)
            {
                if (RcClient.Instance.Rc.Xp >= level.Value.xp.Value)
                    currLevel = level.Key;
            }
            return StaticDb.Instance.levelup[currLevel].id.Value;
        }
    }
}
