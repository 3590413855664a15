/*
 * Shows a random active starter-pack offer in a closable dialog after some battles. On Awake it
 * waits until StocksManager has loaded its active stocks. It then opens the dialog on every third
 * battle counted in BattleCounter, when at least one stock is active.
 */
using System;
using System.Linq;
using UI.StarterPacks;
using UnityEngine;

namespace UI
{
    public class StocksController : MonoBehaviour
    {
        public GameObject m_vehicleContent;
        public Sprite m_stockHeader;
        public StarterPackInfo m_windowPrefab;

        public static int BattleCounter { get; set; }
        public static DateTime? ActiveStockTimeOver { get; set; }

        void Awake()
        {
            StartCoroutine(TryToShowStock());
        }

        System.Collections.IEnumerator TryToShowStock()
        {
            if (BattleCounter == 0)
                yield break;

            // Polls once a second; while ActiveStocks stays null this coroutine keeps waiting.
            while (StocksManager.Instance.ActiveStocks == null)
            {
                yield return new WaitForSeconds(1f);
            }

            // Example: BattleCounter 6 gives 0, so the offer can show; 4 gives 1 and nothing
            // shows.
            var showActive = BattleCounter % 3 == 0;
            if (showActive)
                showActive = StocksManager.Instance.ActiveStocks.Count > 0;

            if (showActive)
            {
                ShowActiveStock();
            }
        }

        void ShowActiveStock()
        {
            int currentStock;
            if (!StocksManager.Instance.TryPickRandomStock(out currentStock))
                return;

            // The picked stock id is used both as the starter_pack key and to filter that pack's
            // entries.
            var starter_pack = StaticDb.Instance.starter_pack[currentStock];
            UIManager.Instance().ShowDialog(m_windowPrefab, (info, window) =>
            {
                info.SetData(starter_pack, StaticDb.Instance.starter_pack_entry
                    .Where(sp => sp.Value.starter_pack_id.Value == currentStock)
                    .Select(sp => sp.Value)
                    .ToList()
                );
                window.SetAreaClosable();
            });
        }
    }
}
