/*
 * Fills the level-up dialog for a level index from the levelup table: the level name with a
 * localized "level" label, the coin and money rewards, and a tip text. Each reward count is shown
 * only when it is positive.
 */
using UnityEngine;
using UnityEngine.UI;


public class LevelUpView : MonoBehaviour {
  public Text m_levelText;

  public Transform m_coinsContainer;
  public Text m_coinsCount;

  public Transform m_moneyContainer;
  public Text m_moneyCount;

  public Text m_tipText;


  public void Show(int level) {
    var levelStructure = StaticDb.Instance.levelup[level];

    m_levelText.text = string.Format("{0} {1}", levelStructure.name.Value, UI.LocalizedText.GetText("LABLE.VEHICLE_LIST.LEVEL").ToUpper());
    m_coinsCount.text = levelStructure.coins_reward.Value.ToString();
    m_moneyCount.text = levelStructure.money_reward.Value.ToString();

    // Only the count Text objects are toggled. The containers keep their active state.
    m_coinsCount.gameObject.SetActive(levelStructure.coins_reward.Value > 0);
    m_moneyCount.gameObject.SetActive(levelStructure.money_reward.Value > 0);

    m_tipText.text = UI.LocalizedText.GetText("LEVELUP.TIPS_" + levelStructure.id.Value);
    // A level without its own tip text falls back to the first tip.
    if (string.IsNullOrEmpty(m_tipText.text)) {
      m_tipText.text = UI.LocalizedText.GetText("LEVELUP.TIPS_1");
    }
  }
}
