/*
 * Base MonoBehaviour for a match's rules. On Start it registers itself as Game.Instance.Rules, and
 * it clears that entry when destroyed. Unity's Start and Update are passed on to virtual Init and
 * OnUpdate hooks for subclasses. It records the local player when one is created, and on a team
 * change it updates the minimap and raises onChangeLocalPlayerTeam.
 */
using LevelObjects;
using UI.MiniMap;
using UnityEngine;

namespace Rules
{
    public class GameRules : MonoBehaviour
    {
        public View                 m_miniMap;
        public Canvas               m_canvas;
        public Map                  m_map;


        public System.Action onChangeLocalPlayerTeam;

        public Map Map
        {
            get { return m_map; }
        }

        public View MiniMap
        {
            get { return m_miniMap; }
        }

        public Player LocalPlayer { get; private set; }

        void Start()
        {
            Core.Game.Instance.Rules = this;
            Init();
        }

        void OnDestroy()
        {
            Core.Game.Instance.Rules = null;
        }

        void Update()
        {
            OnUpdate();
        }

        protected virtual void Init()
        {
        }

        protected virtual void OnUpdate()
        {
        }

        public virtual void OnCreatePlayer(Player pl)
        {
            LocalPlayer = pl;
        }
        public virtual void OnCangePlayerTeam(Player pl, int iNewTeam)
        {
            MiniMap.SetTeam(iNewTeam);
            if (onChangeLocalPlayerTeam!=null)
                onChangeLocalPlayerTeam();
        }
    }
}
