/*
 * Runs the lifecycle of one level at a time: loading level data asynchronously, building tile and
 * point objects on a hex grid, starting play, watching moves or a countdown, and stopping and
 * ending the level. The usual order is LoadLevel, then CreateLevel with the loaded data, then
 * StartLevel once creation has finished. CheckStatus and StopLevel are driven by move, timer and
 * line-removal events, and EndLevel announces the result. The _isPlaying and _isStopped flags, the
 * shared LevelEndStatus and the LevelClock coroutine, which is started and stopped by name, link
 * these steps. Because the class also runs in the editor, several methods branch on
 * Application.isPlaying.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;

namespace Hexagon {
    [ExecuteInEditMode]
    public class LevelManager : BaseManager<LevelManager>
    {
        public Sprite tileDefaultCard;

        private ScreenOrientation _orientation;

        private bool _isPlaying;
        private bool _isStopped;
        private bool _isPaused;

        private GameObject _tilePrefab;
        private GameObject _pointPrefab;

        private List<IObjective> _objectives;

        [SerializeField]
        private BaseLevel _currentLevel;

        private LevelConfig _currentLevelConfig;
        private BaseLevel _loadedLevel;
        /// <summary>
        /// Created once and reused for every level; Start subscribes it to bomb events.
        /// </summary>
        private LevelEndStatus _levelEndStatus = new LevelEndStatus();

        private GFHexGrid _grid;
        private bool _isDestroyingLevel;
        private bool _isCreatingLevel;
        private GameObject _powerCard1;

        public ScreenOrientation orientation { get { return _orientation; } }
        public bool isPlaying { get { return _isPlaying; } }
        public bool isPaused { get { return _isPaused; } }
        public BaseLevel currentLevel { get { return _currentLevel; } }
        public LevelConfig currentLevelConfig { get { return _currentLevelConfig; } }
        public BaseLevel loadedLevel { get { return _loadedLevel; } }
        public LevelEndStatus levelEndStatus { get { return _levelEndStatus; } }

        /// <summary>
        /// Every read goes through CreateGrid, so the grid is found or made on first use, even in
        /// the editor.
        /// </summary>
        public GFHexGrid grid
        {
            get
            {
                CreateGrid();
                return _grid;
            }
        }
        /// <summary>
        /// True from CreateLevel until DestroyCurrentLevel clears the reference.
        /// </summary>
        public bool isLevelLoaded
        {
            get
            {
                return _currentLevel != null;
            }
        }
        public bool isDestroyingLevel
        {
            get { return _isDestroyingLevel; }
        }
        public bool isCreatingLevel
        {
            get { return _isCreatingLevel; }
        }

        /// <summary>
        /// Because of ExecuteInEditMode, Start also runs in the editor, so the UI prefabs and the
        /// bomb subscription are only set up in play mode.
        /// </summary>
        private void Start()
        {
            if (Application.isPlaying)
            {
                Instantiate(Resources.Load<GameObject>("Prefabs/UI/NumMovesLabel"));
                Instantiate(Resources.Load<GameObject>("Prefabs/UI/Score"));
                Instantiate(Resources.Load<GameObject>("Prefabs/UI/ScoreMeter"));
                Instantiate(Resources.Load<GameObject>("Prefabs/UI/LevelLandscape"));
                Instantiate(Resources.Load<GameObject>("Prefabs/UI/CloseLevelButton"));
                Instantiate(Resources.Load<GameObject>("Prefabs/UI/SettingsButton"));
                Instantiate(Resources.Load<GameObject>("Prefabs/UI/LevelLabel"));
                Instantiate(Resources.Load<GameObject>("Prefabs/UI/BackgroundSpirits"));
                Instantiate(Resources.Load<GameObject>("Prefabs/UI/ChapterGuide"));

                _levelEndStatus.Init();
            }
        }

        private void Awake()
        {
        }

        private void OnApplicationPause(bool pause)
        {
        }

        public void setPause(bool pause)
        {
            _isPaused = pause;
        }

        private void Update()
        {

        }

        /// <summary>
        /// For example, a chapter named Forest and a level named Level3 load from the Resources
        /// path levels/forest/Level3. The result appears in loadedLevel only when the coroutine
        /// finishes and raises Stop_Loading_Level. If nothing is found at that path, loadedLevel
        /// becomes null.
        /// </summary>
        public void LoadLevel(LevelConfig lvlConfig)
        {
            _currentLevelConfig = lvlConfig;
            StartCoroutine(LoadLevelInternal("levels/" + _currentLevelConfig.GetChapter().Name.ToLower(), _currentLevelConfig.Name));
        }

        // By doing this, level is loaded in memory, but not instantiated
        // Because of this, for a level data to change, it's needed to reload
        // the level. This is so, because most of the classes know this BaseLevel as reference and thus stop working
        private IEnumerator LoadLevelInternal(string chapter, string level)
        {
            // Listeners receive Start_Loading_Level one second after LoadLevel is called.
            yield return new WaitForSeconds(1);
            eventManager.InvokeLevelEvent(LevelEventType.Start_Loading_Level);
            Debug.Log(chapter);
            Debug.Log(level);
            ResourceRequest request = Resources.LoadAsync<BaseLevel>(chapter + "/" + level);

            yield return request;
            Debug.Log(request.asset);
            _loadedLevel = (BaseLevel) request.asset;
            eventManager.InvokeLevelEvent(LevelEventType.Stop_Loading_Level);
        }

        /// <summary>
        /// In play mode, a copy of the level asset becomes current and is built over several
        /// frames. In the editor, the asset itself becomes current and every tile and point is
        /// built at once. The previous level is destroyed first, so calling this again replaces the
        /// scene content.
        /// </summary>
        public void CreateLevel(BaseLevel level)
        {
            // When a level editor object is in the scene, the level config is looked up by name
            // across all chapters instead of coming from LoadLevel. If several configs share the
            // name, the last one wins; if none matches, the previous config is kept.
            if (FindObjectOfType(typeof(HexagonLevelEditor)))
            {
                var chapters = Resources.Load<Chapters>("Chapters");
                chapters.ChapterList.ForEach(delegate(ChapterConfig c)
                {
                    c.LevelList.ForEach(delegate(LevelConfig l)
                    {
                        if (l.Name == level.name)
                        {
                            _currentLevelConfig = l;
                        }
                    });
                });
            }

            _isPlaying = false;
            _isStopped = false;

            DestroyCurrentLevel();

            _isCreatingLevel = true;

            if (Application.isPlaying)
            {
                // The power card object is created only once, for levels whose config ID is 15 or
                // more. DestroyCurrentLevel does not remove it.
                if (_powerCard1 == null && _currentLevelConfig.ID >= 15)
                {
                    _powerCard1 = Instantiate(Resources.Load<GameObject>("Prefabs/PowerCards/PowerCard1"));
                }

                // Working on an instantiated copy keeps runtime changes, such as move and second
                // counts, off the asset. The name is copied back because Instantiate adds a clone
                // suffix, and the titles built from this name expect the plain one.
                _currentLevel = Instantiate(level);
                _currentLevel.name = level.name;
                eventManager.InvokeLevelEvent(LevelEventType.Start_Creating_Level);
                MonoSingleton<Main>.Instance.SetGradient(ColorUtil.HexToColor("000000"), _currentLevelConfig.GetChapter().ChapterGradientColor);
                UpdateGrid(_currentLevel);
                StartCoroutine(BuildLevel());
            }
            else
            {
                // In the editor the asset is used in place, which is why DestroyCurrentLevel only
                // drops this reference outside play mode.
                _currentLevel = level;
                eventManager.InvokeLevelEvent(LevelEventType.Start_Creating_Level);
                UpdateGrid(_currentLevel);
                // Null entries are logged and skipped, so one bad cell does not stop the rest of
                // the level from being built.
                foreach (KeyValuePair<Vector3, BaseTile> kvp in _currentLevel.tiles)
                {
                    if (kvp.Value == null)
                    {
                        Debug.Log("Invalid tile in leveldata " + _currentLevel.name);
                        continue;
                    }
                    this.CreateTile(kvp.Key, kvp.Value);
                }
                foreach (KeyValuePair<Vector3, BasePoint> kvp in _currentLevel.points)
                {
                    if (kvp.Value == null)
                    {
                        Debug.Log("Invalid point in leveldata " + _currentLevel.name);
                        continue;
                    }
                    this.CreatePoint(kvp.Key, kvp.Value);
                }
                // Only the editor path raises Stop_Creating_Level here; in play mode, BuildLevel
                // hands over to the level's Init instead.
                eventManager.InvokeLevelEvent(LevelEventType.Stop_Creating_Level);
            }
        }

        /// <summary>
        /// Spreads creation over frames. With 12 tiles, the loop yields after the 5th and 10th
        /// tiles, builds the last two, then yields once more before the points are built the same
        /// way.
        /// </summary>
        private IEnumerator BuildLevel()
        {
            int cnt = 0;
            foreach (KeyValuePair<Vector3, BaseTile> kvp in _currentLevel.tiles)
            {
                this.CreateTile(kvp.Key, kvp.Value);

                cnt++;
                if (cnt == 5)
                {
                    cnt = 0;
                    yield return null;
                }
            }
            yield return null;
            cnt = 0;
            // Points are created five per frame too.
            foreach (KeyValuePair<Vector3, BasePoint> kvp in _currentLevel.points)
            {
                this.CreatePoint(kvp.Key, kvp.Value);

                cnt++;
                if (cnt == 5)
                {
                    cnt = 0;
                    yield return null;
                }
            }
            yield return null;
            // The one-shot handler is subscribed before Init, so it is already in place when the
            // creation-finished event arrives.
            eventManager.OnLevel_Stop_Creating_Level += EventManager_OnLevel_Stop_Creating_Level;
            _currentLevel.Init();
        }

        /// <summary>
        /// Unsubscribes itself, so it runs once per created level, and drops any move handler left
        /// from a previous level. It starts play right away only when a level editor is present.
        /// </summary>
        private void EventManager_OnLevel_Stop_Creating_Level()
        {
            eventManager.OnLevel_Stop_Creating_Level -= EventManager_OnLevel_Stop_Creating_Level;
            eventManager.OnTile_MoveUsed -= EventManager_OnTile_MoveUsed;

            if (FindObjectOfType<HexagonLevelEditor>() != null)
            {
                StartLevel();
            }
        }

        /// <summary>
        /// Clears the creating flag at once, while play itself begins a second later in
        /// StartLevelInternal.
        /// </summary>
        public void StartLevel()
        {
            _isCreatingLevel = false;
            StartCoroutine(StartLevelInternal());
        }

        private IEnumerator StartLevelInternal()
        {
            yield return new WaitForSeconds(1f);

            if (currentLevel.movesType == BaseLevel.NumMovesType.Time)
            {
                // Started by name so that StopCoroutine("LevelClock") elsewhere can stop it; a
                // coroutine started from an IEnumerator cannot be stopped by name.
                StartCoroutine("LevelClock");
            }
            else if (currentLevel.movesType == BaseLevel.NumMovesType.Moves)
            {
                // Removing before adding keeps one subscription even when a level is restarted.
                eventManager.OnTile_MoveUsed -= EventManager_OnTile_MoveUsed;
                eventManager.OnTile_MoveUsed += EventManager_OnTile_MoveUsed;
            }
            // Clears any result left from the previous level, so CheckStatus does not return
            // early.
            _levelEndStatus.Reset();
            _isPlaying = true;
            eventManager.InvokeLevelEvent(LevelEventType.Start_Playing_Level);
        }

        private void EventManager_OnLevel_Stop_Removing_Lines()
        {
            CheckStatus();
        }

        /// <summary>
        /// Does nothing once a result is recorded, so later move or timer events cannot change it.
        /// Otherwise the status is recalculated from scratch, and the level is stopped if an end
        /// condition now holds.
        /// </summary>
        public void CheckStatus()
        {
            if (_levelEndStatus.Ended)
            {
                return;
            }
            _levelEndStatus.Reset();
            _levelEndStatus.CalculateStatus();
            if (_levelEndStatus.Ended)
            {
                StopLevel();
            }
        }

        /// <summary>
        /// The body runs once per stop: _isStopped blocks further calls until AddMoves clears it.
        /// Nothing happens before StartLevelInternal has set _isPlaying.
        /// </summary>
        public void StopLevel()
        {
            if (_isPlaying && !_isStopped)
            {
                _isStopped = true;
                StopCoroutine("LevelClock");
                StartCoroutine(StopLevelInternal());
            }
        }

        private IEnumerator StopLevelInternal()
        {
            // With a level editor present, the result is only logged: handlers stay subscribed, no
            // end events are raised and _isStopped stays true.
            if (FindObjectOfType<HexagonLevelEditor>() != null)
            {
                Debug.Log("Level Completed: " + _levelEndStatus.Completed);
                Debug.Log("In the editor we don't actually stop");
                yield break;
            }

            StopCoroutine("LevelClock");
            // Waits one frame after stopping the clock before unsubscribing the move and line
            // handlers.
            yield return null;

            eventManager.OnTile_MoveUsed -= EventManager_OnTile_MoveUsed;
            eventManager.OnLevel_Stop_Removing_Lines -= EventManager_OnLevel_Stop_Removing_Lines;

            if (_levelEndStatus.Completed)
            {
                MonoSingleton<ScoreManager>.Instance.ShowMessage("Level completed");
                // Touch input is switched off while the 2.5-second message shows, then restored
                // before EndLevel.
                EasyTouch.SetEnabled(false);
                yield return new WaitForSeconds(2.5f);
                EasyTouch.SetEnabled(true);
                EndLevel();
            }
            else
            {

                if (currentLevel.movesType == BaseLevel.NumMovesType.Moves)
                {

                    if (_levelEndStatus.EndReason == LevelEndStatus.LevelEndReason.Bomb_Exploded)
                    {
                        audioManager.PlaySFX(audioManager.BurningFire, 0);
                        MonoSingleton<ScoreManager>.Instance.ShowMessage("You're lost in darkness");
                        EasyTouch.SetEnabled(false);
                        yield return new WaitForSeconds(2.5f);
                        EasyTouch.SetEnabled(true);
                        EndLevel();
                    }
                    else
                    {
                        // Running out of moves does not end the level here. It raises
                        // No_More_Moves and leaves the level stopped; AddMoves can resume play by
                        // clearing the result and _isStopped and resubscribing the move handler.
                        MonoSingleton<ScoreManager>.Instance.ShowMessage("No more moves");
                        EasyTouch.SetEnabled(false);
                        yield return new WaitForSeconds(2.5f);
                        EasyTouch.SetEnabled(true);
                        if (_levelEndStatus.EndReason != LevelEndStatus.LevelEndReason.Bomb_Exploded)
                        {
                            eventManager.InvokeLevelEvent(LevelEventType.No_More_Moves);
                        }
                        else
                        {
                            EndLevel();
                        }
                    }
                }
                else
                {
                    // In timed levels, every failure ends the level after its message, with the
                    // burning sound only for a bomb.
                    if (_levelEndStatus.EndReason == LevelEndStatus.LevelEndReason.Bomb_Exploded)
                    {
                        audioManager.PlaySFX(audioManager.BurningFire, 0);
                        MonoSingleton<ScoreManager>.Instance.ShowMessage("You're lost in darkness");
                        EasyTouch.SetEnabled(false);
                        yield return new WaitForSeconds(2.5f);
                        EasyTouch.SetEnabled(true);
                        EndLevel();
                    }
                    else
                    {
                        MonoSingleton<ScoreManager>.Instance.ShowMessage("Time's up");
                        EasyTouch.SetEnabled(false);
                        yield return new WaitForSeconds(2.5f);
                        EasyTouch.SetEnabled(true);
                        EndLevel();
                    }
                }
            }
        }

        /// <summary>
        /// For example, with 0 moves left and an amount of 5, numMoves becomes 5. The stored result
        /// is cleared so CheckStatus and StopLevel work again, and the move handler removed by
        /// StopLevelInternal is added back once. _isPlaying was never cleared, so play continues.
        /// </summary>
        public void AddMoves(int amount)
        {
            currentLevel.numMoves += amount;

            // Reset level status
            _levelEndStatus.EndReason = LevelEndStatus.LevelEndReason.None;
            _isStopped = false;
            levelEndStatus.Reset();

            eventManager.InvokeLevelEvent(LevelEventType.Moves_Added);

            // Register the thing again, because we need to count again
            eventManager.OnTile_MoveUsed -= EventManager_OnTile_MoveUsed;
            eventManager.OnTile_MoveUsed += EventManager_OnTile_MoveUsed;
        }

        /// <summary>
        /// Raises Stop_Playing_Level, sets the header background from the result, then raises
        /// Level_Ended, which LifeManager uses to take a life on failure.
        /// </summary>
        public void EndLevel()
        {
            // Stops the clock by name in case EndLevel is called directly without StopLevel; touch
            // comes back in case the clock was stopped during its start message.
            StopCoroutine("LevelClock");
            EasyTouch.SetEnabled(true);
            eventManager.InvokeLevelEvent(LevelEventType.Stop_Playing_Level);
            if (!_levelEndStatus.Completed)
            {
                FindObjectOfType<Header>().SetFailedBackground();
            }
            else
            {
                FindObjectOfType<Header>().SetNormalBackground();
            }
            eventManager.InvokeLevelEvent(LevelEventType.Level_Ended);
        }

        /// <summary>
        /// Each used move lowers numMoves by one before the end check, so the move that reaches
        /// zero is the one that ends the level.
        /// </summary>
        private void EventManager_OnTile_MoveUsed(Tile tile, float amount)
        {
            currentLevel.numMoves--;

            // If we are line manager is removing, we need to wait for him to finish
            // so score can be properly calculated
            if (!lineManager.isRemoving)
            {
                CheckStatus();
            }
            else
            {
                // The deferred handler stays subscribed after it fires, so later line removals
                // also run CheckStatus until StopLevelInternal removes it; removing before adding
                // keeps one copy.
                eventManager.OnLevel_Stop_Removing_Lines -= EventManager_OnLevel_Stop_Removing_Lines;
                eventManager.OnLevel_Stop_Removing_Lines += EventManager_OnLevel_Stop_Removing_Lines;
            }
        }

        /// <summary>
        /// Shows a start message with touch disabled for two seconds, then counts numSeconds down
        /// once per second. While paused, the count holds but the loop keeps waiting in one-second
        /// steps. The loop also stops early if the level is destroyed.
        /// </summary>
        private IEnumerator LevelClock()
        {
            _levelEndStatus.Reset();

            EasyTouch.SetEnabled(false);
            ScoreManager scoreMan = MonoSingleton<ScoreManager>.Instance;
            scoreMan.ShowMessage("Time started");
            yield return new WaitForSeconds(2);
            EasyTouch.SetEnabled(true);

            while (currentLevel != null && currentLevel.numSeconds > 0)
            {
                if (!isPaused)
                {
                    currentLevel.numSeconds--;
                }
                yield return new WaitForSeconds(1);
            }

            // If time runs out during a rotation, the clock waits frame by frame until the
            // rotation finishes before the status is judged.
            if (TileRotation.isRotating)
            {
                scoreMan.ShowMessage("Last move!");
                while (TileRotation.isRotating) { yield return null; }
            }

            // If we are line manager is removing, we need to wait for him to finish
            // so score can be properly calculated
            if (!lineManager.isRemoving)
            {
                CheckStatus();
            }
            else
            {
                eventManager.OnLevel_Stop_Removing_Lines -= EventManager_OnLevel_Stop_Removing_Lines;
                eventManager.OnLevel_Stop_Removing_Lines += EventManager_OnLevel_Stop_Removing_Lines;
            }
        }

        /// <summary>
        /// Removes every tile, point and static point object in the scene, not only those of the
        /// current level, and then the current level itself. Start_Destroying_Level and
        /// Stop_Destroying_Level bracket the work, with isDestroyingLevel true in between.
        /// </summary>
        public void DestroyCurrentLevel()
        {
            StopCoroutine("LevelClock");
            EasyTouch.SetEnabled(true);
            _isDestroyingLevel = true;
            eventManager.InvokeLevelEvent(LevelEventType.Start_Destroying_Level);
            Tile[] tiles = FindObjectsOfType<Tile>();
            for (int i = 0; i < tiles.Length; i++)
            {
                // In play mode, the skin is disabled before Destroy, which removes the object at
                // the end of the frame. In the editor, DestroyImmediate is used because Destroy is
                // not allowed outside play mode.
                if (Application.isPlaying)
                {
                    tiles[i].TileData.DisableSkin();
                    Destroy(tiles[i].gameObject);
                }
                else
                {
                    DestroyImmediate(tiles[i].gameObject);
                }
            }
            Point[] points = FindObjectsOfType<Point>();
            for (int i = 0; i < points.Length; i++)
            {
                if (Application.isPlaying)
                {
                    points[i].pointData.DisableSkin();
                    Destroy(points[i].gameObject);
                }
                else
                {
                    DestroyImmediate(points[i].gameObject);
                }
            }
            StaticPoint[] staticPoints = FindObjectsOfType<StaticPoint>();
            for (int i = 0; i < staticPoints.Length; i++)
            {
                if (Application.isPlaying)
                {
                    staticPoints[i].DisableSkin();
                    Destroy(staticPoints[i].gameObject);
                }
                else
                {
                    DestroyImmediate(staticPoints[i].gameObject);
                }
            }
            // Only the play-mode copy made by CreateLevel is destroyed; in the editor,
            // _currentLevel is the asset itself and is only dropped.
            if (Application.isPlaying)
            {
                Destroy(_currentLevel);
            }
            _currentLevel = null;
            _isDestroyingLevel = false;
            eventManager.InvokeLevelEvent(LevelEventType.Stop_Destroying_Level);
        }

        /// <summary>
        /// The prefab is loaded once and cached. Each tile is placed at its cell centre at the tile
        /// layer depth, and its data is assigned before Init runs.
        /// </summary>
        public GameObject CreateTile(Vector3 GridIndex, BaseTile data)
        {
            if (_tilePrefab == null)
            {
                _tilePrefab = Resources.Load<GameObject>("Prefabs/Tiles/Base");
            }

            GameObject tile = Instantiate(_tilePrefab);
            tile.SetActive(true);

            // Calculated the world position on the grid
            Vector3 position = grid.GridToWorld(GridIndex);

            // Set Tile z position so it appears in the proper layer
            position.z = Tile.Z_POSITION;

            // Assign World Position
            tile.transform.position = position;

            Tile tileComponent = tile.GetComponent<Tile>();
            tileComponent.TileData = data;
            tileComponent.Init();

            return tile;

        }

        public GameObject CreatePoint(Vector3 GridIndex, BasePoint data)
        {
            if (_pointPrefab == null)
            {
                _pointPrefab = Resources.Load<GameObject>("Prefabs/Points/Base");
            }

            GameObject point = Instantiate(_pointPrefab);
            point.SetActive(true);

            // Calculated the world position on the grid
            Vector3 position = grid.GridToWorld(GridIndex);

            // Set Point z position so it appears in the proper layer
            position.z = Point.Z_POSITION;

            // Assign World Position
            point.transform.position = position;

            Point pointComponent = point.GetComponent<Point>();
            pointComponent.pointData = data;
            pointComponent.Init();

            // Only in play mode, and only for the Default type, a separate static point object is
            // placed at the same cell with its own depth. Its prefab is loaded from Resources on
            // each call rather than cached.
            if (Application.isPlaying)
            {
                GameObject staticPoint = null;
                switch (data.StaticPointType)
                {
                    case StaticPoint.Type.Default:
                        staticPoint = Instantiate(Resources.Load<GameObject>("Prefabs/StaticPoints/Base"));
                        staticPoint.SetActive(true);
                        StaticPoint staticPointComponent = staticPoint.GetComponent<StaticPoint>();
                        staticPointComponent.SetType(data.StaticPointType);
                        staticPointComponent.Init();
                        break;
                    case StaticPoint.Type.None:
                    default:
                        break;
                }
                if (staticPoint != null)
                {
                    Vector3 positionStatic = grid.GridToWorld(GridIndex);
                    positionStatic.z = StaticPoint.Z_POSITION;
                    staticPoint.transform.position = positionStatic;
                }
            }

            return point;

        }

        /// <summary>
        /// Reuses a grid already in the scene or creates one on a new LevelGrid object. Radius and
        /// render range are set only when the grid is first found or made.
        /// </summary>
        private void CreateGrid()
        {
            if (_grid == null)
            {
                _grid = FindObjectOfType<GFHexGrid>();

                if (_grid == null)
                {
                    GameObject gridGO = new GameObject("LevelGrid");
                    _grid = gridGO.AddComponent<GFHexGrid>();
                }

                _grid.radius = 5f;
                _grid.useCustomRenderRange = false;
            }
        }

        /// <summary>
        /// Reading grid here creates it if needed, so this can run before any grid exists.
        /// </summary>
        public void UpdateGrid(BaseLevel lvl)
        {
            Camera.main.orthographicSize = lvl.cameraZoom;
            grid.gridStyle = lvl.GridShape;
            grid.size = lvl.GridSize;
            grid.originOffset = lvl.GridOffset;
            grid.hexSideMode = lvl.GridOrientation;
        }

        /// <summary>
        /// AlignTransform snaps the passed transform onto the grid before its position is
        /// converted, so the caller's object is moved as a side effect.
        /// </summary>
        public Vector3 GetGridIndex(Transform worldTransform)
        {
            // Since this will be used with events, we need to 
            // it's a centered position on the map
            grid.AlignTransform(worldTransform);
            return grid.WorldToGrid(worldTransform.position);
        }

        /// <summary>
        /// Returns the nearest vertex in grid coordinates; NearestVertexW below returns it in world
        /// coordinates.
        /// </summary>
        public Vector3 GetVertexIndex(Transform worldTransform)
        {
            return grid.NearestVertexG(worldTransform.position);
        }

        public Vector3 NearestVertexW(Vector3 position)
        {
            return grid.NearestVertexW(position);
        }
    }
}
