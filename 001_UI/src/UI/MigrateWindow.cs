/*
 * Shows another account's stats and lets the player switch to it. Init must run first: it copies
 * the table values into the properties and labels. OnMigrate later uses the stored guid.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using UnityEngine.UI;
using Core;

namespace UI
{
	public class MigrateWindow : MonoBehaviour
	{
		public Text m_accountName;
		public Text m_coinsCount;
		public Text m_moneyCount;
		public Text m_vehicleCount;
		public Text m_tryingCount;
		public Toggle m_dontShowAgain;

		string Guid
		{
			get;
			set;
		}

		string Name
		{
			get;
			set;
		}
		
		int Coins
		{
			get;
			set;
		}
		
		int Money
		{
			get;
			set;
		}
		
		int Xp
		{
			get;
			set;
		}
		
		int Vehicles
		{
			get;
			set;
		}

		public void Init(Hashtable data)
		{
			// Each key must be present and hold the cast type, a string or a boxed int, or the
			// cast throws.
			Guid = (string)data[ "guid" ];
			Name = (string)data[ "name" ];
			Coins = (int)data[ "coins" ];
			Money = (int)data[ "money" ];
			Xp = (int)data[ "xp" ];
			Vehicles = (int)data[ "vehicles" ];
			string levelName = Game.Instance.Xp2LevelName(Xp);
			m_accountName.text = Name + "    " + string.Format(LocalizedText.GetText("MIGRATION.LEVEL"), levelName);
			m_coinsCount.text = Coins.ToString();
			m_moneyCount.text = Money.ToString();
			m_vehicleCount.text = Vehicles.ToString();
			m_tryingCount.text = Allevik.RcClient.Instance.Rc.MigrateAttempts.ToString();
		}

		public void OnMigrate()
		{
			// The guid and the auto-login flag are already set when Disconnect is called.
			Allevik.RcClient.Instance.Rc.Guid = Guid;
			StartScreen.AutoLogin = true;

			if(m_dontShowAgain.isOn)
			{
				Allevik.RcClient.Instance.Rc.CanMigrate = false;
			}

			Allevik.RcClient.Instance.Disconnect();
		}

		public void OnCancel()
		{
			if(m_dontShowAgain.isOn)
			{
				Allevik.RcClient.Instance.Rc.CanMigrate = false;
			}

			gameObject.SetActive(false);
		}
	}
}
