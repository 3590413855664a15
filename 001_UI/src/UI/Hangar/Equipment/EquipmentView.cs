/*
 * Shows one equipment entry with its name, background colour, icon and count, and hands info
 * requests to a callback set from outside.
 */
using System;
using LevelObjects;
using UI.Extensions;

using MMO.Client.Unity.Operations;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Hangar.Equipment
{
	public class EquipmentView : UIView<EquipmentInfo>
	{
		public Color m_normalColor = Color.white;
		public Color m_notEnoughtColor = Color.yellow;
		public Text  m_name;
		public Image m_background;
		public Image m_icon;
		public Text  m_count;
		public Text m_conditionText;

		System.Action<EquipmentInfo> m_showDialogAction;

		/// <summary>
		/// Available equipment shows its base count. Unavailable equipment hides the count and
		/// shows the condition text instead.
		/// </summary>
		public override void SetData(EquipmentInfo data)
		{
			base.SetData(data);

			m_name.text = Utils.TextUtils.EquipmentName(data.EquipmentEntry).ToUpper();
			m_background.color = Factory.Instance.GetEquipmentBackgroundColor(data.m_type);
			m_icon.sprite = Factory.Instance.GetEquipmentSprite(data.EquipmentEntry);

			////Показываем/Скрываем количество и доп текст
			m_count.text = data.m_baseCount.ToString();
			m_count.gameObject.SetActive(data.Avaliable);
			m_conditionText.gameObject.SetActive(!data.Avaliable);
		}

		public void SetShowAction(System.Action<EquipmentInfo> action)
		{
			m_showDialogAction = action;
		}

		/// <summary>
		/// Does nothing until SetShowAction has supplied a callback, then passes it the data held
		/// by the base view.
		/// </summary>
		public void ShowDialogInfo()
		{
			if (m_showDialogAction == null)
			{
				return;
			}
			m_showDialogAction(m_data);
		}
	}
}
