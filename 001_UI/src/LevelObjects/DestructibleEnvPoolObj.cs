/*
 * Keeps destructible scenery objects in a 100×100 grid of 10-unit cells, keyed by their x and z
 * position, and shows only the cells near the local player while the additional-environment
 * setting is on. Add files each object into its cell and registers the cell once. A 0.3-second
 * coroutine then disables cells that drifted out of a 9×9 block around the player's cell and
 * enables the cells inside it. Update averages the frame rate over half-second windows: a slow
 * window disables everything and halts the refresh, and after a run of good windows a restore
 * coroutine re-enables a surrounding ring and restarts the refresh once the player has moved far
 * enough. The worst lag seen so far thins how many cells each pass enables.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace LevelObjects
{
    public class DestructibleEnvPoolObj : MonoBehaviour
    {
        /// <summary>
        /// Ordered by severity; CurrentLagLevel compares the byte values, so the declaration order
        /// matters.
        /// </summary>
        private enum LagLevel:byte
        {
            Good,
            Okay,
            Bad
        }

        /// <summary>
        /// One grid square; x and y are its grid indices, not world coordinates.
        /// </summary>
        protected class Cell
        {
            public int x;
            public int y;
            /// <summary>
            /// Created by Add, so every cell that reaches either list has a non-null object list.
            /// </summary>
            public List<DestructibleEnv> m_arObjects;
            /// <summary>
            /// True once the cell has been appended to m_arActiveCells, which keeps Add from
            /// appending it twice.
            /// </summary>
            public bool m_bIsActive;
        }

        private LagLevel m_lagLevel;

        private float m_accum;// FPS accumulation over the interval
        /// <summary>
        /// Frames counted in the current window; m_accum is divided by it to get the average.
        /// </summary>
        private int m_frames;
        /// <summary>
        /// Seconds left in the current window; reset to s_updateInterval when a window closes.
        /// </summary>
        private float m_timeleft;

        /// <summary>
        /// Set when a slow window disables everything and cleared when a restore starts; while set,
        /// UpdateCellsJob ends itself.
        /// </summary>
        private bool m_wasLag = false;
        /// <summary>
        /// Windows still to wait before restoring; every slow window resets it to
        /// m_wasLagCooldownValue.
        /// </summary>
        private int m_wasLagCooldown = 0;
        private int m_wasLagCooldownValue = 10;

        private static readonly int iCellSize = 10; // size
        private static readonly int iCameraSize = 5; // visible range in cells around the current cell

        public static readonly float s_updateInterval = 0.5f;

        /// <summary>
        /// Index is (int)x / 10 and (int)z / 10, so world positions from 0 to just under 1000 fit.
        /// </summary>
        private Cell[,] m_arAllDestructible = new Cell[100,100];
        /// <summary>
        /// Every cell that has ever received an object, each once; it never shrinks, even when
        /// Remove empties a cell.
        /// </summary>
        private List<Cell> m_arActiveCells = new List<Cell>();
        /// <summary>
        /// Cells enabled by the last UpdateCells pass, which the next pass checks for cells to
        /// disable.
        /// </summary>
        private List<Cell> m_arCurrFrameActiveCells = new List<Cell>();

        private int m_skipFrames = 10;

        /// <summary>
        /// Kept so that a new lag can stop a restore that is still running.
        /// </summary>
        private Coroutine m_restoreCoroutine;

        // Use this for initialization
        void Start () 
        {
            m_timeleft = s_updateInterval;

            // Subscribes before the setting check, so turning the setting on later still starts
            // the refresh through the handler.
            Core.GameSettings.onAdditionalEnviromentChanged += OnAdditionalEnviromentChanged;

            if (Core.GameSettings.AdditionalEnviromentIsOn == false)
            {
                return;
            }

            StartCoroutine(UpdateCellsJob());
        }

        private LagLevel CurrentLagLevel
        {
            get
            {
                return this.m_lagLevel;
            }
            set
            {
                byte newValue = (byte)value;

                // Only raises the level: once Bad, it stays Bad for the life of the component, and
                // lower values are ignored.
                if (newValue > (byte)this.m_lagLevel)
                {
                    this.m_lagLevel = value;
                }
            }
        }

        /// <summary>
        /// Enable passes light only every step-th cell in range; for example, step 2 lights the
        /// in-range cells counted 0, 2, 4 and so on, about half of them.
        /// </summary>
        private int GetEnableStep
        {
            get
            {
                //noo lag = 1 or by default
                if(CurrentLagLevel == LagLevel.Okay)
                {
                    return 2; //2 per frame
                }

                if (CurrentLagLevel == LagLevel.Bad) 
                {
                    return 3; //3 per frame
                }

                return 1;//1 per frame;
            }
        }

        public void Add(DestructibleEnv env)
        {
            // Example: x 37.8 and z 412.1 give (int)37 / 10 = 3 and 412 / 10 = 41, so cell (3,41).
            int ix = (int)env.transform.position.x / iCellSize;
            int iy = (int)env.transform.position.z / iCellSize;

            Cell cell;

            if (m_arAllDestructible[ix,iy] == null)
            {
                cell = new Cell();
                m_arAllDestructible[ix,iy] = cell; 
                cell.x = ix;
                cell.y = iy;
            }
            else
            {
                cell = m_arAllDestructible[ix,iy];
            }

            if (cell.m_arObjects == null)
            {
                cell.m_arObjects = new List<DestructibleEnv>();
            }


            if (cell.m_bIsActive == false)
            {
                m_arActiveCells.Add(cell);
                cell.m_bIsActive = true;
            }

            m_arAllDestructible[ix, iy].m_arObjects.Add(env);
            // Stores the indices so Remove finds the cell without recomputing them from a position
            // that may have changed.
            env.SetCellPos(ix, iy);
        }

        public void Remove(DestructibleEnv env)
        {
            // A failure here is swallowed and logged only in the editor; the cell stays in
            // m_arActiveCells even when its list empties.
            try
            {
               m_arAllDestructible[env.CellPosX, env.CellPosY].m_arObjects.Remove(env);
            }
            catch (System.Exception ex)
            {
                if (Application.isEditor == true)
                {
                    Debug.Log(ex.ToString());
                }
            }           
        }

        // Update is called once per frame
        void Update () 
        {
            CheckFrameRate ();
        }

        private IEnumerator MakeLag ()
        {
            int frames = 60;

            while (frames > 0) 
            {
                float[] hugeArray = new float[3000000];

                for (int i=0; i<hugeArray.Length; i++) 
                {
                    hugeArray [i] = Mathf.Sqrt (i + 1) * Mathf.Sin (0);
                }

                frames--;

                yield return null;
            }

            yield return null;
        }

        private void CheckFrameRate()
        {
            if (Core.GameSettings.AdditionalEnviromentIsOn == false)
            {
                return;
            }

            // The first 10 Update calls are not measured.
            if (m_skipFrames > 0)
            {
                m_skipFrames -= 1;
                return;
            }

            m_timeleft -= Time.deltaTime;
            // timeScale/deltaTime is this frame's rate; for example, deltaTime 0.125 at timeScale
            // 1 adds 8.
            m_accum += Time.timeScale/Time.deltaTime;
            ++m_frames;

            if (m_timeleft <= 0.0) 
            {
                // An average of 8 sets Okay (under 10); an average of 4 sets Bad (under 5).
                float fps = m_accum/m_frames;
                if (fps < 10f)
                {
                    this.CurrentLagLevel = LagLevel.Okay;
                    if (fps < 5f)
                    {
                        this.CurrentLagLevel = LagLevel.Bad;
                    }

                    if (m_wasLag == false)
                    {
                        // The string-based stop only affects coroutines that were started by
                        // name. UpdateCellsJob is started through IEnumerator, so it ends itself
                        // on the lag instead.
                        if (m_restoreCoroutine != null)
                        {
                            this.StopCoroutine(m_restoreCoroutine);
                        }
                        this.StopCoroutine("UpdateCellsJob");
                        this.DisableAll();
                        m_wasLag = true;
                    }
                    
                    // The decrement below runs in the same window, which leaves 9.
                    m_wasLagCooldown = m_wasLagCooldownValue;
                }
                else if (m_wasLag == true && m_wasLagCooldown <= 0)
                {
                    m_restoreCoroutine = StartCoroutine(RestoreEnviroment());
                    m_wasLag = false;                    
                }

                if(m_wasLagCooldown > 0)
                {
                    --m_wasLagCooldown;
                }

                m_timeleft = s_updateInterval;
                m_accum = 0f;
                m_frames = 0;
            }
        }

        /// <summary>
        /// Re-enables, over three frames, the band of cells 5 to 9 cells from the player's cell,
        /// thinned by step, and then waits for the player to move away before restarting the
        /// refresh.
        /// </summary>
        private IEnumerator RestoreEnviroment()
        {
            if (Core.GameSettings.AdditionalEnviromentIsOn == false)
            {
				yield break;
            }

            Debug.Log("Restore enviroment");

            int step = GetEnableStep;
            int currentStep = 0;

            // Unlike UpdateCells, this has no null checks, so Rules and LocalPlayer must exist
            // when it runs.
            Vector3 vLpPos = Core.Game.Instance.Rules.LocalPlayer.transform.position;
            int xCell = (int)vLpPos.x / iCellSize;
            int yCell = (int)vLpPos.z / iCellSize;
            // First pass: cells on the player's side of lower x (dx <= 0) that are 5 to 9 columns
            // away and fewer than 10 rows away.
            foreach (Cell cell in m_arActiveCells)
            {
                int xdiff = cell.x - xCell;
                int ydiff = cell.y - yCell;
                if (xdiff > 0)
                {
                    continue;
                }

                xdiff = xdiff > 0 ? xdiff : -xdiff;
                ydiff = ydiff > 0 ? ydiff : -ydiff;

                if (xdiff >= iCameraSize && xdiff < 2*iCameraSize && ydiff < 2*iCameraSize)
                {
                    if (currentStep % step == 0)
                    {
                        EnabledCell(cell, true);
                    }
                    ++currentStep;
                }
            }

            // Each yield spreads the next pass into a later frame.
            yield return null;
            currentStep = 0;

            // Second pass: cells within 4 columns that are 5 to 9 rows away, above or below.
            foreach (Cell cell in m_arActiveCells)
            {
                int xdiff = cell.x - xCell;
                int ydiff = cell.y - yCell;

                xdiff = xdiff > 0 ? xdiff : -xdiff;
                ydiff = ydiff > 0 ? ydiff : -ydiff;

                if (xdiff < iCameraSize && ydiff >= iCameraSize && ydiff < 2*iCameraSize)
                {
                    if (currentStep % step == 0)
                    {
                        EnabledCell(cell, true);
                    }
                    ++currentStep;
                }  
            }

            yield return null;
            currentStep = 0;

            // Third pass mirrors the first on the higher-x side; the inner 9×9 block is not
            // enabled by any of the three passes.
            foreach (Cell cell in m_arActiveCells)
            {
                int xdiff = cell.x - xCell;
                int ydiff = cell.y - yCell;

                if (xdiff < 0)
                {
                    continue;
                }

                xdiff = xdiff > 0 ? xdiff : -xdiff;
                ydiff = ydiff > 0 ? ydiff : -ydiff;

                if (xdiff >= iCameraSize && xdiff < 2*iCameraSize && ydiff < 2*iCameraSize)
                {
                    if (currentStep % step == 0)
                    {
                        EnabledCell(cell, true);
                    }
                    ++currentStep;
                }  
            }

            yield return null;

            Vector3 startPosition = new Vector3(vLpPos.x, vLpPos.y, vLpPos.z);
            // 5 cells × 10 units = 50 world units.
            float distance = iCameraSize * iCellSize;

            while (true)
            {
                Vector3 currentPosition = Core.Game.Instance.Rules.LocalPlayer.transform.position;

                // Once the player is more than 50 units from the start point, the handler runs
                // with the current setting, which restarts the refresh ended by the lag if the
                // setting is on.
                if (Vector3.Distance(startPosition, currentPosition) > distance)
                {
                    OnAdditionalEnviromentChanged(Core.GameSettings.AdditionalEnviromentIsOn);
                    yield break;
                }

                yield return null;
            }
        }

        void OnDestroy()
        {
            // Unsubscribes the handler added in Start, so the settings event no longer calls into
            // this destroyed component.
            Core.GameSettings.onAdditionalEnviromentChanged -= OnAdditionalEnviromentChanged;
        }

        private void OnAdditionalEnviromentChanged(bool value)
        {
            StopCoroutine(UpdateCellsJob());

            if (value == true)
            {
                StartCoroutine(UpdateCellsJob());
            }
            else
            {
                DisableAll();
            }
        }

        /// <summary>
        /// Refreshes the cells every 0.3 seconds; it ends itself when the setting is off or the lag
        /// flag is set.
        /// </summary>
        private IEnumerator UpdateCellsJob()
        {
            Debug.Log("Start to update cells");

            while (true)
            {
                yield return new WaitForSeconds(0.3f);

                if (Core.GameSettings.AdditionalEnviromentIsOn == false)
                {
                    yield break;
                }

                if (m_wasLag == true)
                {
                    yield break;
                }

                UpdateCells();
            }
        }

        private void UpdateCells()
        {
            // Does nothing until Rules and the local player exist.
            if (Core.Game.Instance.Rules == null)
            {
                return;
            }

            if (Core.Game.Instance.Rules.LocalPlayer == null)
            {
                return;
            }

            // в этом методе мы должны все ячейки, которые дальше чем m_iCameraSize больше не юзать и вообще скрыть
            // а те, которые в ячейке находятся, POST мен врубить!

            int step = GetEnableStep;
            // Counts only in-range cells, so the step thinning applies among them.
            int currentStep = 0;

            Vector3 lpPos = Core.Game.Instance.Rules.LocalPlayer.transform.position;

            int lpCollX = (int)lpPos.x / iCellSize;
            int lpCollY = (int)lpPos.z / iCellSize;

            // Disables cells from the last pass that are now 5 or more cells away on either axis;
            // cells still in range stay on.
            foreach (Cell it in m_arCurrFrameActiveCells)
            {
                int xdiff = it.x - lpCollX;
                int ydiff = it.y - lpCollY;

                xdiff = xdiff > 0 ? xdiff : -xdiff;
                ydiff = ydiff > 0 ? ydiff : -ydiff;

                if (xdiff >= iCameraSize || ydiff >= iCameraSize)
                {
                    EnabledCell(it, false);
                }
            }

            m_arCurrFrameActiveCells.Clear();

            // Enables cells within 4 cells on both axes; for example, with the player in cell
            // (20,5), cell (24,9) is enabled but (25,5) is not.
            foreach (Cell it in m_arActiveCells)
            {
                int xdiff = it.x - lpCollX;
                int ydiff = it.y - lpCollY;

                xdiff = xdiff > 0 ? xdiff : -xdiff;
                ydiff = ydiff > 0 ? ydiff : -ydiff;

                if (xdiff < iCameraSize && ydiff < iCameraSize)
                {
                    if (currentStep % step  == 0)
                    {
                        EnabledCell(it, true);
                        m_arCurrFrameActiveCells.Add(it);
                    }
                    
                    ++currentStep;
                }  
            }
        }

        /// <summary>
        /// Shows or hides the GameObject of every object in the cell.
        /// </summary>
        private void EnabledCell(Cell cell, bool bEnable)
        {
            foreach (var env in cell.m_arObjects)
            {
                env.gameObject.SetActive(bEnable);
            }
        }

        private void DisableAll()
        {
            // Cleared so that the next UpdateCells does not try to disable these cells again.
            m_arCurrFrameActiveCells.Clear();

            foreach (var cell in m_arActiveCells)
            {
                EnabledCell(cell, false);
            }
        }
    }
}
