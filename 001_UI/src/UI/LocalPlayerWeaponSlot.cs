/*
 * Updates one HUD weapon slot every frame from the local player's item, with m_type selecting what
 * it follows. The primary slot tracks the current weapon and the alt slot tracks the alternate
 * weapon. For a weapon that is present, it shows the icon, an ammo count when the weapon has a
 * magazine, and a cooldown overlay. For a missing weapon, it hides the icon. Pressing any slot
 * triggers the alternate attack, whatever its m_type.
 */
using Core;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class LocalPlayerWeaponSlot : MonoBehaviour
    {
        public Text m_bulletsCount;
        public Image m_icon;
        public Image m_cooldown;
        public EWeaponType m_type;

        private ButtonContentAnimator m_button;

        void Start()
        {
            // May be null when no child animator exists; Update checks for this before each use.
            m_button = GetComponentInChildren<ButtonContentAnimator>();
        }

        public void OnActivate()
        {
            if (Core.Game.Instance.Rules.LocalPlayer != null)
                Core.Game.Instance.Rules.LocalPlayer.TryAltAttack();
        }

        void Update()
        {
            if (m_type == EWeaponType.PRIMARY && Core.Game.Instance.Rules.LocalPlayer != null)
            {
                // The cast result is used without a null check, so the player's Item must be a
                // MyItem.
                MMO.Client.Unity.Items.MyItem item = Core.Game.Instance.Rules.LocalPlayer.Item as MMO.Client.Unity.Items.MyItem;

                if (item.CurrWeapon != null)
                {
                    // A MaxBulletsCount of 0 or less means the weapon has no ammo count to show.
                    if (item.CurrWeapon.MaxBulletsCount > 0)
                    {
                        m_bulletsCount.text = item.CurrWeapon.CurrBulletsCount.ToString();
                    }
                    else
                    {
                        m_bulletsCount.text = string.Empty;
                    }

                    // Re-shows the icon after an earlier frame with no current weapon hid it.
                    if (!m_icon.gameObject.activeSelf)
                    {
                        m_icon.gameObject.SetActive(true);
                    }

                    if (m_button != null)
                    {
                        m_button.interactable = true;
                    }

                    m_icon.sprite = LevelObjects.Factory.Instance.GetWeaponSprite(item.CurrWeapon.Id);
                    // The overlay covers the part of the cooldown not yet done; a progress of 0.25
                    // leaves a fill of 0.75.
                    m_cooldown.fillAmount = 1.0f - item.CurrWeapon.CooldownProgress;
                }
                else
                {
                    m_icon.gameObject.SetActive(false);
                    m_bulletsCount.text = string.Empty;
                    m_cooldown.fillAmount = 0.0f;
                    if (m_button != null)
                    {
                        m_button.interactable = false;
                    }
                }
            }
            else if (m_type == EWeaponType.ALT && Core.Game.Instance.Rules.LocalPlayer != null)
            {
                MMO.Client.Unity.Items.MyItem item = Core.Game.Instance.Rules.LocalPlayer.Item as MMO.Client.Unity.Items.MyItem;

                // Unlike the primary branch, a missing alt weapon hides the count's object and
                // leaves both the cooldown fill and the button state unchanged.
                if (item.AltWeapon == null)
                {
                    m_icon.gameObject.SetActive(false);
                    m_bulletsCount.gameObject.SetActive(false);
                }
                else
                {
                    if (item.AltWeapon.MaxBulletsCount > 0)
                    {
                        m_bulletsCount.text = item.AltWeapon.CurrBulletsCount.ToString();
                    }
                    else
                    {
                        m_bulletsCount.text = string.Empty;
                    }

                    m_icon.gameObject.SetActive(true);
                    m_bulletsCount.gameObject.SetActive(true);
                    m_icon.sprite = LevelObjects.Factory.Instance.GetWeaponSprite(item.AltWeapon.Id);
                    m_cooldown.fillAmount = 1.0f - item.AltWeapon.CooldownProgress;
                }
            }
        }
    }
}
