/*
 * Runs one fold-puzzle level on a grid. GameStart makes two copies of the current level config,
 * lays out background tiles and one frame per area, and prepares an empty x-by-y grid in
 * aa_blocks; OnAnimGameStartFinished fills that grid with pooled Block objects once the intro
 * animation ends. A touch-begin arms gesture listening, and the next gesture folds the focused
 * type: WaitAnimEnd splits those blocks by areaType, gives each group its own BlockFold copy, and
 * GetBlockCanFold mirrors each block across an axis beside its group to find the target cell.
 * Animation callbacks write the folded blocks into aa_blocks, apply Add, Minus and MultiStep
 * effects to touched neighbours and reward gold, and AnimationFinishState then decides win, loss
 * or continue. OnReplay, OnHint and OnSolve roll misplaced blocks back to the starting layout and
 * rebuild special blocks, while special_blocks keeps one snapshot per finished fold for
 * RestoreSpecialBlock.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
/// <summary>
/// Overrides the GameBase lifecycle hooks (init, start, replay, pause, resume, exit, game over) and
/// forwards most of them to GameUI once the base behaviour has run.
/// </summary>
public class Game : GameBase
{
    //UI
    public LyGame GameUI;

    //block
    public Transform _boardTrans;
    /// <summary>
    /// Container for the background tiles. If it is not assigned, SetBlockBG creates it under
    /// _boardTrans the first time it is needed, and GameStart offsets it together with _blockHint.
    /// </summary>
    [HideInInspector]
    public Transform _bgPools;
    /// <summary>
    /// Container for the per-area frame sprites. CreateBoardFrames creates it under _boardTrans if
    /// it is missing; WaitInAnimStart hides it until the intro animation is running.
    /// </summary>
    [HideInInspector]
    public Transform _framePools;
    /// <summary>
    /// Holds the BlockFold copies from the most recent fold. WaitAnimEnd speeds up their animators
    /// when another gesture arrives before that fold has finished.
    /// </summary>
    protected List<BlockFold> _blockFoldList = new List<BlockFold>();

    protected float _screenScale;

    //common data
    [HideInInspector]
    public bool IsOpenTouch = false;
    /// <summary>
    /// Set by a touch-begin and cleared by the first gesture or by touch-finish, so one touch
    /// starts at most one fold. It works alongside IsOpenTouch, which gates both touch handlers.
    /// </summary>
    protected bool _isListenGesture;
    /// <summary>
    /// When true, OnFoldBackAnmFinished leaves touch and buttons disabled after an undo animation,
    /// so a chain of undos is not interrupted by input.
    /// </summary>
    [HideInInspector]
    public bool IsUndoAll = false;
    /// <summary>
    /// Cleared in WaitAnimEnd before a fold animation starts. It is set again when the fold
    /// resolves, when the intro ends and on replay, with GameUI.UIRefreshButton called after each
    /// change.
    /// </summary>
    [HideInInspector]
    public bool IsCanClickBtn = false;
    /// <summary>
    /// Set true on a win, but reset to false straight away when DataMgr reports that the next level
    /// index is the last level.
    /// </summary>
    [HideInInspector]
    public bool IsGameOver = false;
    /// <summary>
    /// True from the moment WaitAnimEnd starts fold animations until a fold-finished callback or a
    /// resume from background clears it. WaitAnimEnd waits on it before it starts a queued fold.
    /// </summary>
    private bool _isPlayingAnim = false;

    /// <summary>
    /// Working copy of the level: Blank blocks are removed and missing cells are filled with
    /// BlockNone. OnReplay and IsOriginExist treat its blocks as the starting layout, and its
    /// result list is the target layout.
    /// </summary>
    LevelModel curLevelModel;
    /// <summary>
    /// Second copy that keeps the Blank entries. It drives layout (background tiles, frames,
    /// shifts) and the area lookups in IsOutBounds, because it has a model for each cell.
    /// </summary>
    LevelModel oriLevelModel;
    /// <summary>
    /// Pool of background tile objects reused across levels. SetBlockBG hides all of them, then
    /// reactivates or creates one per block of oriLevelModel.
    /// </summary>
    protected List<GameObject> _blockBGs = new List<GameObject>();
    /// <summary>
    /// Pool of area frame objects, indexed by the order in which each areaType first appears in
    /// oriLevelModel.
    /// </summary>
    protected List<GameObject> _boardFrames = new List<GameObject>();
    /// <summary>
    /// Template for the background tiles. SetBlockBG sizes it to one block and sets its own scale
    /// to zero, so only its clones show.
    /// </summary>
    public SpriteRenderer sp_boardBg;
    public SpriteRenderer sp_boardBgImage;
    /// <summary>
    /// Outer frame sized to the whole grid plus a border. It is also the template cloned for each
    /// area frame, and its size places those frames.
    /// </summary>
    public SpriteRenderer sp_boardFrame;
    /// <summary>
    /// Reset with the current level on each start. It is offset together with the background pool
    /// and parents the BlockFold copies made for each fold.
    /// </summary>
    public BlockHint _blockHint;
    /// <summary>
    /// Template that WaitAnimEnd clones once per area for each fold. It also owns undo (OnUndo,
    /// IsCanUndo), the combo reset and the removal of folds on replay.
    /// </summary>
    public BlockFold _blockFold;
    /// <summary>
    /// Creates, places, retypes and recycles Block objects, and keeps the effect objects keyed by
    /// "x_y" strings.
    /// </summary>
    public BlockBufferPool _blocksPool;
    /// <summary>
    /// Played for 3 seconds when AnimationFinishState detects a win.
    /// </summary>
    public AutoRemove _effect;

    /// <summary>
    /// Flies a coin from a collected gold block to GameUI.CoinPos and then calls
    /// RefreshGotCoinValueUI.
    /// </summary>
    public ShowCoinEffect CoinEffect;
    /// <summary>
    /// Set in GameStart to a constant divided by the board's x scale, so it grows as the board
    /// shrinks: a scale of 0.5 doubles it compared with a scale of 1.
    /// </summary>
    [HideInInspector]
    public float _adaptGold = 0f;
    /// <summary>
    /// Its scale is copied from the board before coin effects start, so the effects match the
    /// board's size.
    /// </summary>
    public Transform GoldAnimPos;

    /// <summary>
    /// Finds the scene's Game with FindObjectOfType on first access and caches it in _instance;
    /// later calls reuse the cache.
    /// </summary>
    public static Game Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Game>();
            }
            return _instance;
        }
    }
    protected static Game _instance;

    //游戏结束检查
    protected List<int> a_checkList;
    /// <summary>
    /// aa_blocks is the live board, indexed [x][y] with width lists of height entries, where null
    /// means an empty cell. a_checkList, rebuilt in GameStart, holds each distinct block type in
    /// the level other than None, Normal, Add, Minus, MultiStep1-4 and Gold; GetIsFailed tries
    /// folding each of them.
    /// </summary>
    protected List<List<Block>> aa_blocks;
    /// <summary>
    /// Stack of special-block snapshots. StorePreSpecialState pushes one before each successful
    /// fold's effects are applied, and RestoreSpecialBlock pops the newest.
    /// </summary>
    protected List<List<BlockModel>> special_blocks;
    /// <summary>
    /// Type chosen by OnFocusBlock. A gesture folds the non-removed blocks of this type, and it is
    /// forced to 0 while the game is not playing.
    /// </summary>
    protected int _selectType = 0;

    /// <summary>
    /// Gold blocks found at valid fold targets by GetBlockCanFold. They are rewarded in
    /// CorrectFoldFinish, and the list is cleared at the start of each fold in WaitAnimEnd.
    /// </summary>
    List<Block> _preGoldBlock;//折叠前带有特殊效果的Block
    /// <summary>
    /// Types that OnReplay found already sitting exactly on their result cells. They are passed to
    /// the hint and fold resets, and ReSetSpecialBlocks uses them to leave filled holes alone.
    /// </summary>
    List<int> noHitBlockType = null;//重复无法碰撞的颜色
    /// <summary>
    /// Each hole position together with the type that fell into it, with no repeated (x, y, type)
    /// triple. RightBlacksOfClearHole reads it when holes are rebuilt.
    /// </summary>
    List<BlockModel> blacksOfClearHole = null; //需要清除的黑洞

    /// <summary>
    /// Arrow used for the latest fold on level index 6, handed to GameUI.CreateGuideDiffColor after
    /// each fold that neither wins nor loses.
    /// </summary>
    private ArrowType arrowTypeGuildDiffClo;
    /// <summary>
    /// Arrow used for the latest fold on level index 2, handed to GameUI.CreateGuideDiffDre in the
    /// same place.
    /// </summary>
    private ArrowType arrowTypeGuildDiffDre;

    //swipe inerti
    private int stepCount = 0;//回退的步数
    /// <summary>
    /// stepCount goes up by one per accepted gesture, is capped at 2, and goes down when a fold
    /// animation finishes, so a value above 1 means a gesture arrived while a fold was still
    /// playing. isCanRemoveStep is set when a fold actually starts, so that fold's finish callback
    /// lowers stepCount only once.
    /// </summary>
    private bool isCanRemoveStep=false;//true 回退了帧动画需要回退数据

    /// <summary>
    /// Registered with TouchUtils in GameInit. Only touchType is read: a touch-begin arms gesture
    /// listening and a touch-finish disarms it, and nothing happens unless the game is playing and
    /// touch is open.
    /// </summary>
    protected void ActiveOnTouched(int index, TouchBaseType touchType, Vector3 point)
    {
        if (!GAME_PLAYING || !IsOpenTouch)
        {
            return;
        }
        if (touchType == TouchBaseType.TouchBegan)
        {
            _isListenGesture = true;
        }
        else if (touchType == TouchBaseType.TouchFinished)
        {
            _isListenGesture = false;
        }
    }
    /// <summary>
    /// Forwards a gesture only while listening is armed. It disarms first, so later gesture events
    /// from the same touch are ignored until the next touch-begin.
    /// </summary>
    protected void ActiveOnGesture(TouchBaseType touchType, ArrowType arrowType, Vector3 touchPos)
    {
        if (!GAME_PLAYING || !IsOpenTouch)
        {
            return;
        }
        if (_isListenGesture)
        {
            _isListenGesture = false;
            OnGesture(arrowType);
        }
    }
    /// <summary>
    /// Reused builder for the per-level gold record key "level_x_y"; for example, level index 3 and
    /// a block at (2,5) give "3_2_5".
    /// </summary>
    private StringBuilder _curGoldLv;//当前关卡，当前位置
    /// <summary>
    /// Allocates the shared lists before GameStart clears and fills them, so those Clear calls
    /// never run on null lists.
    /// </summary>
    private void Awake()
    {
        blacksOfClearHole = new List<BlockModel>();
        aa_blocks = new List<List<Block>>();
        special_blocks = new List<List<BlockModel>>();
        _preGoldBlock = new List<Block>();
        a_checkList = new List<int>();
        _curGoldLv=new StringBuilder();
    }
    /// <summary>
    /// Places this object in the adapted frame and hooks both touch callbacks. It has to run before
    /// input can reach OnGesture.
    /// </summary>
    public override void GameInit()
    {
        base.GameInit();
        XMonoSingleton<GameFrameAdaptation>.Instance.GameOBJPosition2Frame(transform);
        _isListenGesture = false;
        GetComponent<TouchUtils>().RegistTouchFunc(ActiveOnTouched);
        GetComponent<TouchUtils>().RegistArrowTapFunc(ActiveOnGesture);

    }
    /// <summary>
    /// The order matters: clone the config, strip Blank blocks, reset hint and fold, lay out
    /// backgrounds, offset and scale the board, build frames, then recycle old blocks and rebuild
    /// an empty grid. Blocks are placed on the grid later, in OnAnimGameStartFinished.
    /// </summary>
    public override void GameStart()
    {
        base.GameStart();

        // Two separate clones, so trimming curLevelModel below leaves oriLevelModel with its full
        // set of blocks for layout.
        curLevelModel = CloneLevelData(DataMgr.Instance.GetCurrentLevelConfig());
        oriLevelModel = CloneLevelData(DataMgr.Instance.GetCurrentLevelConfig());

        //LeafHoleBlocks

        for (int i = curLevelModel.blocks.Count;i>0;i--)
        {
            // Each pass of the outer loop, which runs once per block counted before removal,
            // deletes the first Blank block it finds and breaks. That is enough passes to remove
            // them all; for example, 3 Blank blocks among 10 are gone after the first 3 passes,
            // and the rest find nothing.
            for (int j = 0; j < curLevelModel.blocks.Count; j++)
            {
                if (curLevelModel.blocks[j].type==(int)BlockType.Blank)
                {
                    curLevelModel.blocks.Remove(curLevelModel.blocks[j]);
                    break;
                }
            }
        }

        _blockHint.Reset(curLevelModel);
        _blockFold.ResetFold();


        // Returns the tile of the top-right cell (width-1, height-1). Because CloneLevelData gives
        // each cell a model, that tile exists, and it anchors the centring below.
        GameObject lastBlockBG = SetBlockBG();
        _boardTrans.localPosition = Vector2.zero;
        // Dividing BlockShift by the block size gives half a block for each area boundary crossed.
        // For example, two other areas in the row give 1.0 extra blocks of width, which gridSize
        // adds to the level size.
        Vector2 blockShiftPos = BlockShift(oriLevelModel.blocks[oriLevelModel.blocks.Count - 1]) / BlockComponent._blockSize;
        Vector2 gridSize = new Vector2(curLevelModel.width + blockShiftPos.x, curLevelModel.height + blockShiftPos.y) * BlockComponent._blockSize;
        // The offset that centres the grid: the anchor tile's position minus half the grid plus
        // half a block, because tile positions are cell centres.
        float ox = lastBlockBG.transform.localPosition.x - (gridSize.x * 0.5f - BlockComponent._blockSize * 0.5f);
        float oy = lastBlockBG.transform.localPosition.y - (gridSize.y * 0.5f - BlockComponent._blockSize * 0.5f);

        // Hint and background pools are moved by the same offset but get different z values, so
        // they stack at fixed depths above and below the blocks.
        _blockHint.transform.localPosition = Vector3.zero - new Vector3(ox, oy, 0.01f);
        _bgPools.transform.localPosition = Vector3.zero - new Vector3(ox, oy, -0.02f);

        // The outer frame covers the grid plus _frameSize on each side. That size is then used to
        // scale the whole board into the screen frame.
        sp_boardFrame.size = gridSize + Vector2.one * BlockComponent._frameSize * 2;
        XMonoSingleton<GameFrameAdaptation>.Instance.GameOBJScale2Frame(_boardTrans, sp_boardFrame.size);

        _adaptGold = 0.42261f / _boardTrans.localScale.x;

        CreateBoardFrames();

        // Starts the coroutine that keeps backgrounds and frames hidden until the intro animation
        // has begun.
        StartCoroutine(WaitInAnimStart());
        // Returns the previous level's blocks to the pool before the grid is rebuilt, so no stale
        // Block keeps a reference in the new grid.
        RecycleAllBlock();
        blacksOfClearHole.Clear();
        aa_blocks.Clear();
        special_blocks.Clear();
        _preGoldBlock.Clear();

        // Builds the grid as width columns of height nulls, so aa_blocks[x][y] is valid for 0 <= x
        // < width and 0 <= y < height.
        for (int i = 0; i < curLevelModel.width; ++i)
        {
            List<Block> blocks = new List<Block>();
            aa_blocks.Add(blocks);
            for (int j = 0; j < curLevelModel.height; ++j)
            {
                blocks.Add(null);
            }
        }

        a_checkList.Clear();
        foreach (BlockModel block in curLevelModel.blocks)
        {
            // Collects each foldable colour type once. The special, gold, None and Normal types
            // are excluded because they cannot be chosen for a fold.
            if (block.type != (int)BlockType.BlockNone && block.type != (int)BlockType.BlockNormal && block.type != (int)BlockType.BlockAdd
				&& block.type != (int)BlockType.BlockMinus && block.type != (int)BlockType.BlockMultiStep1 && block.type != (int)BlockType.BlockMultiStep2 
				&& block.type != (int)BlockType.BlockMultiStep3 && block.type != (int)BlockType.BlockMultiStep4 && block.type != (int)BlockType.BlockGold 
				&& !a_checkList.Contains(block.type))
            {
                a_checkList.Add(block.type);
            }
        }
    }
    
    /// <summary>
    /// Recycles the Block objects that FindObjectsOfType returns, which by default are only the
    /// active ones.
    /// </summary>
    public void RecycleAllBlock()
    {
        Block[] children = GameObject.FindObjectsOfType<Block>();

        foreach(Block b in children)
        {
            _blocksPool.Recycle(b);
        }
    }

    /// <summary>
    /// Hides the pool's in-game children and fills the screenshot parent with a fresh block for
    /// each model in curLevelModel. ScreenShotEnd undoes this and should follow it.
    /// </summary>
    public void CreateScreenShotBlocks()
    {
        for (int i = 0; i < _blocksPool.transform.childCount; ++i)
        {
            _blocksPool.transform.GetChild(i).gameObject.SetActive(false);
        }

        _blocksPool._ScreenshotParent.gameObject.SetActive(true);

        foreach (BlockModel block in curLevelModel.blocks)
        {
            _blocksPool.PopBlockInGame(block, new Vector2(curLevelModel.width, curLevelModel.height), false, true);
        }
    }
    /// <summary>
    /// Gathers the screenshot blocks into a list first and then recycles them, so the index loop
    /// reads a list that does not change underneath it. It then re-shows the in-game blocks and
    /// hides the screenshot parent.
    /// </summary>
    public void ScreenShotEnd()
    {
        List<Block> children = new List<Block>();

        for(int i = 0; i < _blocksPool._ScreenshotParent.childCount; ++i)
        {
            children.Add(_blocksPool._ScreenshotParent.GetChild(i).GetComponent<Block>());
        }

        foreach(Block b in children)
        {
            _blocksPool.Recycle(b);
        }

        for (int i = 0; i < _blocksPool.transform.childCount; ++i)
        {
            _blocksPool.transform.GetChild(i).gameObject.SetActive(true);
        }

        _blocksPool._ScreenshotParent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reuses pooled tiles by index and creates more only when the level has more blocks than the
    /// pool. Leftover tiles stay hidden, so a smaller level does not show the tiles of a previous
    /// larger one.
    /// </summary>
    GameObject SetBlockBG()
    {
        for (int i = 0; i < _blockBGs.Count; ++i)
        {            
            _blockBGs[i].SetActive(false);
        }
        sp_boardBg.size = Vector2.one * BlockComponent._blockSize;
        sp_boardBg.transform.localScale = Vector3.zero;

        GameObject returnbg = null;

        for (int i = 0; i < oriLevelModel.blocks.Count; ++i)
        {
            GameObject bg = null;
            if (i < _blockBGs.Count)
            {
                bg = _blockBGs[i];
            }
            else
            {
                // Creates the container by cloning an empty temporary object under the board,
                // naming the clone and destroying the temporary.
                if (_bgPools == null)
                {
                    GameObject gameObject = new GameObject();
                    _bgPools = Instantiate<GameObject>(gameObject, _boardTrans).transform;
                    _bgPools.name = "BGPools";
                    Destroy(gameObject);
                }
                bg = Instantiate<GameObject>(sp_boardBg.gameObject, _bgPools);
                _blockBGs.Add(bg);
            }
            // Records the tile of the top-right cell as the anchor that GameStart uses for
            // centring.
            if (oriLevelModel.blocks[i].x == oriLevelModel.width - 1 && oriLevelModel.blocks[i].y == oriLevelModel.height - 1)
            {
                returnbg = bg;
            }
            _blocksPool.ResetBlockBG(oriLevelModel.blocks[i], bg, new Vector2(oriLevelModel.width, oriLevelModel.height));
        }

        return returnbg;
    }

    /// <summary>
    /// Copies each block into a new model and adds the result entries as they are. It then appends
    /// a BlockNone model with NON_AREA for each (x, y) that has no block, so the copy covers the
    /// whole grid; for example, a 3x2 level with 4 configured blocks gets 2 fillers.
    /// </summary>
    LevelModel CloneLevelData(LevelModel levelInfo)
    {
        LevelModel levelModel = new LevelModel(levelInfo.width, levelInfo.height);

        for (int i = 0; i < levelInfo.blocks.Count; i++)
        {
            BlockModel blockInfo = levelInfo.blocks[i];
            BlockModel newBlockInfo = new BlockModel(blockInfo.x, blockInfo.y, blockInfo.type, blockInfo.areaType);
            levelModel.blocks.Add(newBlockInfo);
        }

        for (int i = 0; i < levelInfo.result.Count; i++)
        {
            levelModel.result.Add(levelInfo.result[i]);
        }

        for (int i = 0; i < levelInfo.width; i++)
        {
            for (int j = 0; j < levelInfo.height; j++)
            {
                int findIndex = levelModel.blocks.FindIndex(item => (item.x == i && item.y == j));
                if (findIndex < 0)
                {
                    BlockModel newBlockInfo = new BlockModel(i, j, (int)BlockType.BlockNone, (int)AreaType.NON_AREA);
                    levelModel.blocks.Add(newBlockInfo);
                }
            }
        }

        return levelModel;
    }

    //动画过渡时节约反射性能
    IEnumerator WaitInAnimStart()
    {
        // Hides backgrounds and frames until InAnimIsStart reports that the animator's current
        // state has begun, then shows them again.
        _bgPools.gameObject.SetActive(false);
        _framePools.gameObject.SetActive(false);
        yield return new WaitUntil(InAnimIsStart);

        _bgPools.gameObject.SetActive(true);
        _framePools.gameObject.SetActive(true);
    }
    bool InAnimIsStart()
    {
        // Reads layer 0 of the animator. A normalizedTime of zero or more means the current state
        // has started playing.
        return _animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0;
    }

    //动画周期结束动作
    public void OnAnimGameStartFinished()
    {
        // Runs when the intro animation ends. It places a block for each model in curLevelModel
        // into aa_blocks; cells whose model was removed as Blank get no block here. It then opens
        // touch and buttons and resets the combo.
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("wood", 0.5f);

        Vector2 blockRange = new Vector2(curLevelModel.width, curLevelModel.height);

        foreach (BlockModel block in curLevelModel.blocks)
        {
            Block b = _blocksPool.PopBlockInGame(block, blockRange, true, false);
            aa_blocks[block.x][block.y] = b;
        }
        _isPlayingAnim = false;

        IsOpenTouch = true;
        IsCanClickBtn = true;
        _isListenGesture = false;
        IsGameOver = false;
        GameUI.UIRefreshButton();
        _blockFold.ResetCombo();

    }

    //动态计算Shift的走向
    public Vector3 BlockShift(BlockModel info)
    {
        // Gives a block a gap of half a block for each distinct areaType other than its own found
        // in its row (x <= info.x) and its column (y <= info.y). The column count goes into y and
        // the row count into x; for example, row areas {0,0,1,2} for a block of area 2 give 2
        // others, so x shifts by 1.0 block.
        Vector3 ret = Vector3.zero;

        int type = info.areaType;
        int targetX = 0;
        int targetY = 0;

        List<BlockModel> columnBlockModels = oriLevelModel.blocks.FindAll(item => (item.x == info.x && item.y <= info.y));
        List<BlockModel> rowBlockModels = oriLevelModel.blocks.FindAll(item => (item.y == info.y && item.x <= info.x));

        targetX = GetTargetValueCount(columnBlockModels, type);
        targetY = GetTargetValueCount(rowBlockModels, type);

        return ret + new Vector3(targetY * BlockComponent._blockSize * 0.5f, targetX * BlockComponent._blockSize * 0.5f, 0);
    }
    //动态计算Shift的走向
    public Vector3 HintBlockShift(int x, int y)
    {
        // Looks up the model of oriLevelModel at (x, y) and returns its BlockShift, so a caller
        // with only coordinates gets the same gap offset.
        BlockModel info = oriLevelModel.blocks.Find(item => (item.x == x && item.y == y));
        return BlockShift(info);
    }
    /// <summary>
    /// Counts distinct areaType values in the list that differ from value, so repeats count once.
    /// For example, areas [0,0,1,2] with value 2 give 2.
    /// </summary>
    int GetTargetValueCount(List<BlockModel> target, int value)
    {
        int numoftarget = 0;               //目标颜色块集合

        List<int> types = new List<int>();
        for (int i = 0; i < target.Count; i++)
        {
            if (!types.Contains(target[i].areaType))
            {
                types.Add(target[i].areaType);
            }
        }

        for (int i = 0; i < types.Count; i++)
        {
            if (types[i] != value)
            {
                numoftarget++;
            }
        }

        return numoftarget;
    }
    
    /// <summary>
    /// Hides all pooled frames, then builds one frame for each areaType the first time it appears
    /// in oriLevelModel. The index passed along is that type's position in createList, so the
    /// frames reuse the pool in a fixed order.
    /// </summary>
    void CreateBoardFrames()
    {
        if (_framePools == null)
        {
            GameObject gameObject = new GameObject();
            _framePools = Instantiate<GameObject>(gameObject, _boardTrans).transform;
            _framePools.name = "FramePools";
            Destroy(gameObject);
        }

        for (int i = 0; i < _boardFrames.Count; ++i)
        {
            _boardFrames[i].SetActive(false);
        }

        List<int> createList = new List<int>();

        for (int i = 0; i < oriLevelModel.blocks.Count; ++i)
        {
            if (!createList.Contains(oriLevelModel.blocks[i].areaType))
            {
                createList.Add(oriLevelModel.blocks[i].areaType);
                CreateBoardFrame(oriLevelModel.blocks[i].areaType, createList.Count-1);
            }
        }
    }

    /// <summary>
    /// Finds the area's lower-left and upper-right cells: min moves only when both x and y are less
    /// than or equal, and max only when both are greater than or equal. The frame spans those cells
    /// plus a border on each side; for example, x 1..3 and y 0..1 gives 3x2 blocks.
    /// </summary>
    void CreateBoardFrame(int areaType, int frameIndex)
    {
        List<BlockModel> infos = oriLevelModel.blocks.FindAll(item => (item.areaType == areaType));

        BlockModel min = infos[0];
        BlockModel max = infos[0];

        for (int i = 0; i < infos.Count; ++i)
        {
            if (infos[i].x <= min.x && infos[i].y <= min.y)
            {
                min = infos[i];
            }
            if (infos[i].x >= max.x && infos[i].y >= max.y)
            {
                max = infos[i];
            }
        }

        Vector2 size = new Vector2(max.x - min.x + 1, max.y - min.y + 1) * BlockComponent._blockSize;

        GameObject obj;

        if (_boardFrames.Count <= frameIndex)
        {
            obj = Instantiate<GameObject>(sp_boardFrame.gameObject, _framePools);
            _boardFrames.Add(obj);
        }
        else
        {
            obj = _boardFrames[frameIndex];
        }

        SpriteRenderer spriteRenderer = obj.GetComponent<SpriteRenderer>();
        spriteRenderer.enabled = true;
        spriteRenderer.size = size + new Vector2(BlockComponent._frameSize * 2, BlockComponent._frameSize * 2);

        obj.SetActive(true);

        Vector2 shift = BlockShift(max) / BlockComponent._blockSize;

        // Starts from the inner lower-left corner of the outer frame, in local coordinates centred
        // on the board.
        obj.transform.localPosition = new Vector3(-(sp_boardFrame.size.x - BlockComponent._frameSize * 2) / 2, -(sp_boardFrame.size.y - BlockComponent._frameSize * 2) / 2, 0);

        // Adds 1 before halving because cells are measured from their lower-left corners; min
        // (1,0) and max (3,1) give a centre of (2.5,1) blocks, which the shift of max then moves
        // past any area gaps.
        Vector2 center = new Vector2((min.x + max.x + 1) / 2f, (min.y + max.y + 1) / 2f);

        obj.transform.localPosition += new Vector3((center.x + shift.x) * BlockComponent._blockSize, (center.y + shift.y) * BlockComponent._blockSize, 0);
    }
    /// <summary>
    /// For each active Block, removed blocks are cleared and recycled, and the rest get z = 0
    /// again. The fold is then reset with the solved types and special snapshots, and input is
    /// reopened. OnReplay calls this directly when nothing was wrong, or after a delay.
    /// </summary>
    public override void GameReplay()
    {
        base.GameReplay();
        Block[] childrenArray = GameObject.FindObjectsOfType<Block>();
        if (childrenArray != null && childrenArray.Length > 0)
        {
            foreach (var item in childrenArray)
            {
                if (item != null)
                {
                    if (item._isRemove)
                    {
                        item._isRemove = false;
                        _blocksPool.Recycle(item);
                    }
                    else
                    {
                        item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, 0);
                    }
                }
            }
        }

        _blockFold.ReMoveFold(noHitBlockType,special_blocks);
        IsOpenTouch = true;
        IsCanClickBtn = true;
        _isListenGesture = false;

        GameUI.UIRefreshButton();
    }

    /// <summary>
    /// Pause, resume and exit run the base behaviour and then tell GameUI, which keeps the UI in
    /// step with the game state.
    /// </summary>
    public override void GameResume()
    {
        base.GameResume();
        GameUI.OnGameResume();
    }

    public override void GamePause()
    {
        base.GamePause();
        GameUI.OnGamePause();
    }

    public override void GameExit()
    {
        base.GameExit();
        GameUI.OnGameExit();
    }
    public override void GameOver(bool isSuccess)
    {
        // On a win, the hint is cleared and each block on the grid plays its happy animation
        // before the UI is told; on a loss, only the UI is told.
        base.GameOver(isSuccess);
        if (isSuccess)
        {
            _blockHint.RemoveHint();
            PlayAnimHappy();
            this.GameUI.OnGameOver(isSuccess);
        }
        else
        {
            this.GameUI.OnGameOver(false);
        }
        
    }

    public void PlayAnimShark()
    {
        // Random.Range with integers excludes the upper bound, so this picks one of OnShark1 to
        // OnShark4.
        PlayAnim("OnShark" + UnityEngine.Random.Range(1, 5));
    }

    public void PlayAnimOut()
    {
        PlayAnim("out");
    }
    //通关表情
    public void PlayAnimHappy()
    {
        // Visits each grid cell and skips empty ones, so only blocks currently on the board play
        // the animation.
        for (int i = 0; i < curLevelModel.width; ++i)
        {
            for (int j = 0; j < curLevelModel.height; ++j)
            {
                Block b = aa_blocks[i][j];
                if (b != null)
                {
                    b.PlayHappyAnim();
                }
            }
        }
    }

    public bool IsCanBackward()
    {
        // Backward and reverse both depend on whether the fold template still has undo steps.
        return _blockFold.IsCanUndo();
    }

    public bool IsCanReverse()
    {
        return _blockFold.IsCanUndo();
    }

    public bool IsCanHint()
    {
        return _blockHint.IsCanHint();
    }

    public bool IsCanSolve()
    {
        return _blockHint.IsCanSolve();
    }

    /// <summary>
    /// Works in two modes. As a probe (isCreate false) it stops at the first invalid target; in
    /// create mode it keeps going and spawns a folded copy for each selected block, valid or not,
    /// so a failing fold can still animate. It returns true only if each target passed IsOutBounds,
    /// and in either mode it moves the fold object to the axis.
    /// </summary>
    protected bool GetBlockCanFold(List<Block> selectedBlocks, ArrowType arrowType,bool isCreate = false, BlockFold selfSetFold = null, int aType = 0)
    {
        // Bounding box of the group's local positions. The fold axis is placed half a block
        // outside this box, on the side the arrow points to.
        Vector3 min = selectedBlocks[0].gameObject.transform.localPosition;
        Vector3 max = min;
        foreach(Block block in selectedBlocks)
        {
            Vector3 localPos = block.transform.localPosition;
            if (localPos.x < min.x)
                min.x = localPos.x;
            if (localPos.x > max.x)
                max.x = localPos.x;

            if (localPos.y < min.y)
                min.y = localPos.y;
            if (localPos.y > max.y)
                max.y = localPos.y;
        }

        bool isSuccess = true;

        // The caller's own fold copy when one is given, otherwise the shared _blockFold template;
        // probes from IsBlocksCanFold move the template itself.
        BlockFold curFold = selfSetFold != null ? selfSetFold : this._blockFold;

        Vector3 foldPosition = Vector3.zero;
        if (arrowType == ArrowType.Left)
        {
            // The axis sits half a block left of the leftmost block, vertically centred on the
            // group, with z 0.15 to keep it in front of the board.
            foldPosition = new Vector3(min.x - BlockComponent._blockSize * 0.5f, (min.y + max.y) / 2.0f, 0.15f);
            curFold.transform.localPosition = foldPosition;

            foreach (Block selectedBlock in selectedBlocks)
            {
                // Mirroring across the axis moves a block by twice its distance to the axis. For
                // blocks in columns 2 and 3 with the axis at 1.5, the offsets are -1 and -3
                // blocks, so the targets are columns 1 and 0.
                Vector3 diff = (foldPosition - selectedBlock.transform.localPosition) * 2;
                Vector2 indexP = new Vector2(selectedBlock.Info.x + Mathf.Round(diff.x / BlockComponent._blockSize), selectedBlock.Info.y);

                Block indexPBlock = null;

                if (IsOutBounds(indexP, selectedBlock.Info.areaType))
                {
                    isSuccess = false;
                    //不是生成折叠块的情况直接结束
                    if(!isCreate)
                    {
                        break;
                    }
                }
                else
                {
                    indexPBlock = aa_blocks[(int)indexP.x][(int)indexP.y];

                    // A gold block already at a valid target is queued for the reward in
                    // CorrectFoldFinish. The queue is cleared at the start of each fold in
                    // WaitAnimEnd.
                    if (indexPBlock != null && indexPBlock.Info.type == (int)BlockType.BlockGold)
                    {
                        _preGoldBlock.Add(indexPBlock);
                    }
                }

                if (isCreate)
                {
                    // The new block takes the target cell, the source block's type and the group's
                    // areaType. It is created at the source's world position under the fold's
                    // transform.
                    _blocksPool.PopBlockInFold(new BlockModel((int)indexP.x, (int)indexP.y, selectedBlock.Info.type, aType), 
                        selectedBlock.gameObject.transform.position, curFold.transform);

                }
            }
        }
        else if (arrowType == ArrowType.Right)
        {
            // Same mirroring as Left, with the axis half a block to the right of the rightmost
            // block.
            foldPosition = new Vector3(max.x + BlockComponent._blockSize * 0.5f, (min.y + max.y) / 2.0f, 0.15f);
            curFold.transform.localPosition = foldPosition;

            foreach (Block selectedBlock in selectedBlocks)
            {
                Vector3 diff = (foldPosition - selectedBlock.transform.localPosition) * 2;
                Vector2 indexP = new Vector2(selectedBlock.Info.x + Mathf.Round(diff.x / BlockComponent._blockSize), selectedBlock.Info.y);

                Block indexPBlock = null;

                if (IsOutBounds(indexP, selectedBlock.Info.areaType))
                {
                    isSuccess = false;
                    //不是生成折叠块的情况直接结束
                    if (!isCreate)
                    {
                        break;
                    }
                }
                else
                {
                    indexPBlock = aa_blocks[(int)indexP.x][(int)indexP.y];

                    if (indexPBlock != null && indexPBlock.Info.type == (int)BlockType.BlockGold)
                    {
                        _preGoldBlock.Add(indexPBlock);
                    }
                }

                if (isCreate)
                {
                    _blocksPool.PopBlockInFold(new BlockModel((int)indexP.x, (int)indexP.y, selectedBlock.Info.type, aType),
                        selectedBlock.gameObject.transform.position, curFold.transform);
                }
            }
        }
        else if (arrowType == ArrowType.Up)
        {
            // Same mirroring along y, with the axis half a block above the top block.
            foldPosition = new Vector3((min.x + max.x) / 2.0f, max.y + BlockComponent._blockSize * 0.5f, 0.15f);
            curFold.transform.localPosition = foldPosition;

            foreach (Block selectedBlock in selectedBlocks)
            {
                Vector3 diff = (foldPosition - selectedBlock.transform.localPosition) * 2;
                Vector2 indexP = new Vector2(selectedBlock.Info.x, selectedBlock.Info.y + Mathf.Round(diff.y / BlockComponent._blockSize));

                Block indexPBlock = null;

                if (IsOutBounds(indexP, selectedBlock.Info.areaType))
                {
                    isSuccess = false;
                    //不是生成折叠块的情况直接结束
                    if (!isCreate)
                    {
                        break;
                    }
                }
                else
                {
                    indexPBlock = aa_blocks[(int)indexP.x][(int)indexP.y];

                    if (indexPBlock != null && indexPBlock.Info.type == (int)BlockType.BlockGold)
                    {
                        _preGoldBlock.Add(indexPBlock);
                    }
                }

                if (isCreate)
                {
                    _blocksPool.PopBlockInFold(new BlockModel((int)indexP.x, (int)indexP.y, selectedBlock.Info.type, aType),
                        selectedBlock.gameObject.transform.position, curFold.transform);
                }
            }
        }
        else if (arrowType == ArrowType.Down)
        {
            // Same mirroring along y, with the axis half a block below the bottom block.
            foldPosition = new Vector3((min.x + max.x) / 2.0f, min.y - BlockComponent._blockSize * 0.5f, 0.15f);
            curFold.transform.localPosition = foldPosition;

            foreach (Block selectedBlock in selectedBlocks)
            {
                Vector3 diff = (foldPosition - selectedBlock.transform.localPosition) * 2;
                Vector2 indexP = new Vector2(selectedBlock.Info.x, selectedBlock.Info.y + Mathf.Round(diff.y / BlockComponent._blockSize));

                Block indexPBlock = null;

                if (IsOutBounds(indexP, selectedBlock.Info.areaType))
                {
                    isSuccess = false;
                    //不是生成折叠块的情况直接结束
                    if (!isCreate)
                    {
                        break;
                    }
                }
                else
                {
                    indexPBlock = aa_blocks[(int)indexP.x][(int)indexP.y];

                    if (indexPBlock != null && indexPBlock.Info.type == (int)BlockType.BlockGold)
                    {
                        _preGoldBlock.Add(indexPBlock);
                    }
                }

                if (isCreate)
                {
                    _blocksPool.PopBlockInFold(new BlockModel((int)indexP.x, (int)indexP.y, selectedBlock.Info.type, aType),
                        selectedBlock.gameObject.transform.position, curFold.transform);
                }
            }
        }
        return isSuccess;
    }

    //方块行列没有下个位置的情况下，内部方块处于空白无法通过计算得出
    bool IsOutBounds(Vector2 indexP, int areaType)
    {
        //处理越界房判断
        BlockModel blockModel = null;
        // Decides whether a folded block may land on a cell. Off-grid cells are out. An empty
        // cell, or one holding a Minus or Gold block, is open only if oriLevelModel gives it the
        // same area as the moving block. Any other occupied cell is out.
        for (int i = 0; i < oriLevelModel.blocks.Count; i++)
        {
            if (oriLevelModel.blocks[i].x == (int)indexP.x && oriLevelModel.blocks[i].y == (int)indexP.y)
            {
                blockModel = oriLevelModel.blocks[i];
                break;
            }
        }

        // Inside the grid, the cell model found above exists because CloneLevelData gave each cell
        // a model.
        if (indexP.x >= 0 && indexP.y >= 0 && indexP.x < curLevelModel.width && indexP.y < curLevelModel.height)
        {
            if (aa_blocks[(int)indexP.x][(int)indexP.y] != null)
            {
                if (aa_blocks[(int)indexP.x][(int)indexP.y].Info.type == (int)BlockType.BlockMinus ||
                    aa_blocks[(int)indexP.x][(int)indexP.y].Info.type == (int)BlockType.BlockGold)
                {
                    return blockModel.areaType != areaType;
                }
            }
            else
            {
                return blockModel.areaType != areaType;
            }
        }

        return true;
    }

    //触发折叠判断过关是否成功
    protected bool GetIsSuccess()
    {
        // A win needs each cell filled, with none left as Add, Minus, MultiStep or Gold. The break
        // leaves only the inner loop, but once the flag is false it stays false.
        bool isSuccess = true;

        for (int i = 0; i < curLevelModel.width; i++)
        {
            for (int j = 0; j < curLevelModel.height; j++)
            {
                if (aa_blocks[i][j] == null || IsExistOtherType(aa_blocks[i][j].Info))
                {
                    isSuccess = false;
                    break;
                }
            }
        }

        return isSuccess;
    }

    /// <summary>
    /// Matches the special and gold types that have to be gone before a level counts as solved.
    /// </summary>
    bool IsExistOtherType(BlockModel model)
    {
        return model.type == (int)BlockType.BlockAdd
                || model.type == (int)BlockType.BlockMinus || model.type == (int)BlockType.BlockMultiStep1 || model.type == (int)BlockType.BlockMultiStep2
                || model.type == (int)BlockType.BlockMultiStep3 || model.type == (int)BlockType.BlockMultiStep4 || model.type == (int)BlockType.BlockGold;
    }

    //触发折叠判断是否失败
    protected bool GetIsFailed()
    {
        // Not failed as soon as any type in a_checkList can fold in any of the four directions. A
        // type with no blocks left counts as foldable, because IsBlocksCanFold returns true for an
        // empty group, and an empty a_checkList returns true.
        foreach (int type in a_checkList)
        {
            List<Block> selectedBlocks = new List<Block>();
            Block[] allBlock = GameObject.FindObjectsOfType<Block>();
            //某种颜色还存在
            foreach (Block a_block in allBlock)
            {
                if (a_block.Info.type == type&&!a_block._isRemove)
                {
                    selectedBlocks.Add(a_block);
                }
            }

            if (IsBlocksCanFold(selectedBlocks, ArrowType.Down)) { return false; }
            if (IsBlocksCanFold(selectedBlocks, ArrowType.Up)) { return false; }
            if (IsBlocksCanFold(selectedBlocks, ArrowType.Left)) { return false; }
            if (IsBlocksCanFold(selectedBlocks, ArrowType.Right)) { return false; }
        }

        return true;
    }

    //需要判定一下选择的块集合是否可以向指定arrowType折叠
    protected bool IsBlocksCanFold(List<Block> selectedBlocks, ArrowType arrowType)
    {
        // Each area folds about its own bounding box, so the blocks are grouped by areaType and
        // the fold counts only if each group passes the probe. Mapping to FoldSuccessProp and
        // comparing works as a logical AND across the groups.
        Dictionary<int, List<Block>> gatherBlocks = new Dictionary<int, List<Block>>();
        for (int i = 0; i < selectedBlocks.Count; i++)
        {
            int areType = selectedBlocks[i].Info.areaType;
            if (!gatherBlocks.ContainsKey(areType))
            {
                gatherBlocks.Add(areType, new List<Block>());
            }
            gatherBlocks[areType].Add(selectedBlocks[i]);
        }

        bool isSucces = true;
        foreach (KeyValuePair<int, List<Block>> keyValue in gatherBlocks)
        {
            int success = GetBlockCanFold(keyValue.Value, arrowType) ? (int)FoldSuccessProp.SUCCESS_INTO : (int)FoldSuccessProp.FAIL_OUT;
            if (isSucces)
                isSucces = success != (int)FoldSuccessProp.FAIL_OUT;
        }

        return isSucces;
    }
    
    /// <summary>
    /// Takes the blocks at the given cells out of the grid and sets those cells to null. Empty
    /// cells are skipped, so the returned list can be shorter than infos.
    /// </summary>
    public List<Block> PopBlock(List<Vector2> infos)
    {
        List<Block> popBlocks = new List<Block>();

        foreach (Vector2 info in infos)
        {
            int i = (int)info.x;
            int j = (int)info.y;
            if (aa_blocks[i][j] != null)
            {
                popBlocks.Add(aa_blocks[i][j]);
                aa_blocks[i][j] = null;
            }
        }

        return popBlocks;
    }

    public void OnFocusBlock(int type)
    {
        // Stores the focused type, but falls back to 0 while the game is not playing, so OnGesture
        // rejects it.
        _selectType = type;
        if (!GAME_PLAYING)
        {
            _selectType = 0;
        }
    }
    #region Normal Game Logic在这个region中书写常规的游戏处理逻辑(前提是被Game脚本继承)
    /// <summary>
    /// Unity passes true when the app is paused. On return, a fold still marked as playing is
    /// cancelled and input reopens, as at the end of the intro, without running the fold-finished
    /// logic.
    /// </summary>
    void OnApplicationPause(bool focus)
    {
        if (focus)
        {
            //进入后台
            Utility.Log("进入后台");
        }
        else
        {
            //进入前台
            Utility.Log("进入前台  "+_isPlayingAnim.ToString());

            if (_isPlayingAnim)
            {
                _isPlayingAnim = false;

                IsOpenTouch = true;
                IsCanClickBtn = true;
                _isListenGesture = false;
                IsGameOver = false;
                GameUI.UIRefreshButton();
                _blockFold.ResetCombo();
            }
        }
    }

    /// <summary>
    /// Rejects non-foldable focused types. It then counts the gesture, capped at 2, so a third
    /// gesture during one fold does not queue a third step; the coroutine starts the fold or waits
    /// for the current one.
    /// </summary>
    public void OnGesture(ArrowType arrowType)
    {
        if (_selectType == (int)BlockType.BlockNone || _selectType == (int)BlockType.BlockNormal || _selectType == (int)BlockType.BlockAdd 
			|| _selectType == (int)BlockType.BlockMinus || _selectType == (int)BlockType.BlockMultiStep1 || _selectType == (int)BlockType.BlockMultiStep2 
			|| _selectType == (int)BlockType.BlockMultiStep3 || _selectType == (int)BlockType.BlockMultiStep4 || _selectType == (int)BlockType.BlockGold)
        {
            return;
        }
        stepCount++;
        if (stepCount > 2)
        {
            stepCount = 2;
        }
        StartCoroutine(WaitAnimEnd(arrowType));

    }

    bool NotIsPlayingAnim()
    {
        // Condition for WaitUntil in WaitAnimEnd.
        return !_isPlayingAnim;
    }
    IEnumerator  WaitAnimEnd(ArrowType arrowType)
    {
        // A second pending step speeds the running fold animators up to 100x and waits for the
        // flag to clear, so the queued fold starts right after the current one instead of being
        // dropped.
        if (stepCount > 1)
        {
            _blockFold._animator.speed = 100f;
            for (int i = 0; i < _blockFoldList.Count; i++)
            {
                if (_blockFoldList[i] != null)
                {
                    _blockFoldList[i]._animator.speed = 100f;
                }
            }
            yield return new WaitUntil(NotIsPlayingAnim);
        }

        // If a fold is still marked as playing at this point, this gesture does nothing.
        if (_isPlayingAnim == false)
        {
            isCanRemoveStep = true;
            List<Block> selectedBlocks = new List<Block>();
            Block[] allBlock = GameObject.FindObjectsOfType<Block>();
            foreach (Block a_block in allBlock)
            {
                if (a_block.Info.type == _selectType&&!a_block._isRemove)
                {
                    selectedBlocks.Add(a_block);
                }
            }

            // Stops before any UI lock when no block of the focused type remains.
            if (selectedBlocks.Count == 0)
            {
                yield break;
            }
            IsCanClickBtn = false;
            GameUI.UIRefreshButton();

            // Only the template's speed is restored; the copies below are cloned from it.
            _blockFold._animator.speed = 1f;
            //将颜色相同的块集合分块，以分别开始折叠动作
            Dictionary<int, List<Block>> gatherBlocks = new Dictionary<int, List<Block>>();
            for (int i = 0; i < selectedBlocks.Count; i++)
            {
                int areType = selectedBlocks[i].Info.areaType;
                if (!gatherBlocks.ContainsKey(areType))
                {
                    gatherBlocks.Add(areType, new List<Block>());
                }
                gatherBlocks[areType].Add(selectedBlocks[i]);
            }
            
            //先将每个折叠块加入列表然后倒序，使出现顺序与数字越大越在下层的显示状态成正比
            int success = -1;
            bool isSucces = true;
            List<BlockFold> foldCopies = new List<BlockFold>();
            // aCount counts down as copies are created, so the first group gets the highest number
            // in its name.
            int aCount = gatherBlocks.Count - 1;
            _blockFoldList.Clear();
            //先清空上一次的折叠块缓存
            _preGoldBlock.Clear();
            foreach (KeyValuePair<int, List<Block>> keyValue in gatherBlocks)
            {

                BlockFold blockFoldTemp = Instantiate<GameObject>(_blockFold.gameObject, _blockHint.transform).GetComponent<BlockFold>();
                blockFoldTemp.transform.name = "BlockFold_"+ aCount--;
                foldCopies.Add(blockFoldTemp);
                _blockFoldList.Add(blockFoldTemp);
                // Create mode spawns the folded blocks into this group's own copy. success keeps
                // the highest result code, and one FAIL_OUT makes the whole fold fail.
                int foldResult = GetBlockCanFold(keyValue.Value, arrowType, true, blockFoldTemp, keyValue.Key) ? (int)FoldSuccessProp.SUCCESS_INTO : (int)FoldSuccessProp.FAIL_OUT;
                success = success < foldResult ? foldResult : success;
                if (isSucces)
                    isSucces = success != (int)FoldSuccessProp.FAIL_OUT;
            }

            for (int i = foldCopies.Count - 1; i >= 0; i--)
            {
                // The animation state name is the arrow's integer value plus the highest result
                // code, turned into a string, so success and failure play different clips per
                // direction.
                foldCopies[i].PlayAnimation(((int)arrowType + success) + "");
            }
            // The static path key advances only on a successful fold.
            if (isSucces)
                BlockFold._pathKey++;

            // The copies are destroyed after 2 seconds. The final true makes the delay ignore time
            // scale, so a paused timescale does not keep them alive.
            DOVirtual.DelayedCall(2, ()=>{
                for (int i=0;i<foldCopies.Count;++i)
                {
                    Destroy(foldCopies[i].gameObject);
                }
            },true);
            if (DataMgr.Instance.GetCurrentLevelIndex() == 6)
            {
                arrowTypeGuildDiffClo = arrowType;
            }
            if (DataMgr.Instance.GetCurrentLevelIndex() == 2)
            {
                arrowTypeGuildDiffDre = arrowType;
            }
            // Set last, after the animations have started. The finish callbacks clear it and
            // WaitAnimEnd's next run waits on it.
            _isPlayingAnim = true;

        }
    }
    //折叠动画结束获得分数，纪录撤回数据
    public void OnFoldingUpAnimFinished(Block[] blocks)
    {
        // Gold is rewarded first, then the special blocks are snapshotted before any of them
        // change, so RestoreSpecialBlock can undo this fold's effects.
        CorrectFoldFinish();
        //StoreSpecialState的作用是绝对缓存撤回上一列时的块状态，又要保证跟FoldingUp动画下实时块状态
        StorePreSpecialState();
        Dictionary<Block, List<Block>> specialBlockGroupCollect = new Dictionary<Block, List<Block>>();

        foreach (Block block in blocks)
        {
            _blocksPool.ResetBlockInGame(block, new Vector2(curLevelModel.width, curLevelModel.height), false);
            int indexI = block.Info.x;
            int indexJ = block.Info.y;

            // Neighbour lookups check the grid edges, so blocks on the border see null there.
            Block upBlock = (indexJ + 1) < aa_blocks[indexI].Count ? aa_blocks[indexI][indexJ + 1] : null;
            Block downBlock = (indexJ - 1) >= 0 ? aa_blocks[indexI][indexJ - 1] : null;
            Block leftBlock = (indexI - 1) >= 0 ? aa_blocks[indexI - 1][indexJ] : null;
            Block rightBlock = (indexI + 1) < aa_blocks.Count ? aa_blocks[indexI + 1][indexJ] : null;
            // Read before this block is written to its cell below, so a Minus block already there
            // is still visible as the centre.
            Block centerBlock = aa_blocks[block.Info.x][block.Info.y];

            // A non-Minus special touched on any side collects this block; a Minus only collects
            // blocks that land on it. The dictionary keys each special once, so several arriving
            // blocks trigger it once per fold.
            if (IsSpecialBlock(upBlock) && upBlock.Info.type != (int)BlockType.BlockMinus)
                AddSpecial(specialBlockGroupCollect, upBlock, block);
            if (IsSpecialBlock(downBlock) && downBlock.Info.type != (int)BlockType.BlockMinus)
                AddSpecial(specialBlockGroupCollect, downBlock, block);
            if (IsSpecialBlock(leftBlock) && leftBlock.Info.type != (int)BlockType.BlockMinus)
                AddSpecial(specialBlockGroupCollect, leftBlock, block);
            if (IsSpecialBlock(rightBlock) && rightBlock.Info.type != (int)BlockType.BlockMinus)
                AddSpecial(specialBlockGroupCollect, rightBlock, block);
            if (IsSpecialBlock(centerBlock) && centerBlock.Info.type == (int)BlockType.BlockMinus)
                AddSpecial(specialBlockGroupCollect, centerBlock, block);

            aa_blocks[block.Info.x][block.Info.y] = block;
        }

        foreach (KeyValuePair<Block, List<Block>> keyValue in specialBlockGroupCollect)
        {
            if (keyValue.Key.Info.type == (int)BlockType.BlockMinus)
            {
                // A hole swallows the first block that landed on it.
                SetSpecialBlock(keyValue.Key, keyValue.Value[0]);
            }
            else
            {
                for (int i = 0; i < keyValue.Value.Count; i++)
                {
                    // Other specials react only to the first touching block from their own area,
                    // so effects do not cross area frames. For example, a MultiStep2 next to a
                    // same-area arrival becomes MultiStep1.
                    if (keyValue.Value[i].Info.areaType == keyValue.Key.Info.areaType)
                    {
                        SetSpecialBlock(keyValue.Key, keyValue.Value[i]);
                        break;
                    }
                }
            }
        }

        // Only the callback for a fold that WaitAnimEnd actually started lowers the step counter.
        if(isCanRemoveStep)
        {
            stepCount--;
            isCanRemoveStep = false;
        }
        _isPlayingAnim = false;
    }

    public void AnimationFinishState()
    {
        // Win is checked before failure, so a fold that completes the board never counts as a
        // loss. On a win, IsGameOver is reset when the next index is the last level.
        if (GetIsSuccess())
        {
            GameOver(isSuccess: true);
            IsGameOver = true;
            int CurrentLeverIndex = DataMgr.Instance.GetCurrentLevelIndex() + 1;
            if (DataMgr.Instance.GetIsLastLevel(CurrentLeverIndex))
            {
                IsGameOver = false;
            }
            _effect.PlayEffect(3f);
            return;
        }

        if (GetIsFailed())
        {
            GameOver(isSuccess: false);
            return;
        }
        // Neither win nor loss: shake, reopen input and show the guide prompts with the arrows
        // recorded on levels 6 and 2.
        PlayAnimShark();
        IsOpenTouch = true;
        IsCanClickBtn = true;
        GameUI.UIRefreshButton();
        IsGameOver = false;
        //检查有没有可折叠还有没有可折叠的，生成提示动画

        this.GameUI.CreateGuideAffterError();
        this.GameUI.CreateGuideDiffColor(arrowTypeGuildDiffClo);
        this.GameUI.CreateGuideDiffDre(arrowTypeGuildDiffDre);
    }

    private void CorrectFoldFinish()
    {
        // Copies the board's scale so the coin flight matches the board's size.
        GoldAnimPos.localScale = _boardTrans.localScale;

        foreach (Block b in _preGoldBlock)
        {
            _curGoldLv.Length = 0;
            _curGoldLv.Append(DataMgr.Instance.GetCurrentLevelIndex());
            _curGoldLv.Append("_");
            _curGoldLv.Append(b.Info.x);
            _curGoldLv.Append("_");
            _curGoldLv.Append(b.Info.y);
            // Rewards a gold block only if its "level_x_y" key is still unrecorded, so replaying a
            // level does not pay the same coin twice. The block and its first child move to layer
            // 10 while the coin flies and the block plays its exit animation.
            if (b.Info.type == (int)BlockType.BlockGold && DataMgr.Instance.GetLevelMapGold(_curGoldLv.ToString()) == 0)
            {
                b.gameObject.layer = 10;
                b.transform.GetChild(0).gameObject.layer = 10;
                //存储一下 记录该金币已被获得
                DataMgr.Instance.SetLevelMapGold(_curGoldLv.ToString(), 1);
                CoinEffect.ShowEffect(b.transform, this.GameUI.CoinPos.position, 0.4f, RefreshGotCoinValueUI);
                b.PlayOutGoldAnim();
            }
        }
    }


    private void RefreshGotCoinValueUI()
    {
        // Called once for each coin the effect delivers, adding one to the stored count and
        // refreshing the UI.
        DataMgr.Instance.CoinCount ++;
        this.GameUI.UIRefreshCoin();
    }

    //覆盖存储上一个状态（因为这个功能只缓存上一列的数据）
    private void StorePreSpecialState()
    {
        // Records a new model for each Add, Minus and MultiStep block on the grid (gold is not
        // included) and pushes the list as one snapshot per finished fold.
        List<BlockModel> speList = new List<BlockModel>();
        for (int i = 0; i < aa_blocks.Count; ++i)
        {
            for (int j = 0; j < aa_blocks[i].Count; ++j)
            {
                if (IsSpecialBlock(aa_blocks[i][j]))
                {
                    speList.Add(new BlockModel(i, j, aa_blocks[i][j].Info.type, aa_blocks[i][j].Info.areaType));
                }
            }
        }

        special_blocks.Add(speList);
    }
    //还原上一场块状态
    public void RestoreSpecialBlock()
    {
        // Pops the newest snapshot. Empty cells get their special re-created (a cleared MultiStep1
        // or a filled hole), changed types are set back (a coloured Add returns to Add), and the
        // effect keyed "x_y" is cleared. An empty stack does nothing.
        if (special_blocks.Count <= 0)
            return;

        List<BlockModel> speList = special_blocks[special_blocks.Count - 1];

        // Finishes running block animations before the types are changed back.
        _blocksPool.SetAniCompleted();

        for (int i = 0; i < speList.Count; ++i)
        {
            int x = speList[i].x;
            int y = speList[i].y;
            int type = speList[i].type;

            if (aa_blocks[x][y] == null)
            {
                aa_blocks[x][y] = _blocksPool.PopBlockInGame(speList[i], new Vector2(curLevelModel.width, curLevelModel.height), false, false);
            }
            else if (aa_blocks[x][y].Info.type != type)
            {
                aa_blocks[x][y].Info.type = type;
                _blocksPool.SetBlockType(aa_blocks[x][y], 0);
            }

            _blocksPool.ClearUnUsedEffect(x + "_" + y);
        }

        speList.Clear();

        special_blocks.RemoveAt(special_blocks.Count - 1);
    }
    /// <summary>
    /// Add, Minus and MultiStep1-4 count as special; Gold and null do not.
    /// </summary>
    bool IsSpecialBlock(Block block)
    {
        bool isSpe = false;
        if (block == null)
            return isSpe;

        BlockType type = (BlockType)block.Info.type;
        if (type == BlockType.BlockAdd || type == BlockType.BlockMinus || type == BlockType.BlockMultiStep1 || type == BlockType.BlockMultiStep2
            || type == BlockType.BlockMultiStep3 || type == BlockType.BlockMultiStep4)
        {
            isSpe = true;
        }
        return isSpe;
    }
    /// <summary>
    /// Maps each special to the distinct blocks that touched it, in arrival order, so index 0 is
    /// the first one processed.
    /// </summary>
    void AddSpecial(Dictionary<Block, List<Block>> specialList, Block specialBlock, Block normalBlock)
    {
        if (specialList == null)
            return;

        if (!specialList.ContainsKey(specialBlock))
        {
            specialList.Add(specialBlock, new List<Block>());
        }

        List<Block> valuelist = specialList[specialBlock];

        if (!valuelist.Contains(normalBlock))
            valuelist.Add(normalBlock);
    }
    /// <summary>
    /// Add takes the touching block's colour. Minus swallows the block: both leave the grid, and a
    /// hole effect coloured by the block is kept in the effect pool. MultiStep levels drop by one,
    /// and MultiStep1 is removed, so a MultiStep3 clears after three touching folds.
    /// </summary>
    void SetSpecialBlock(Block specialBlock, Block normalBolck = null)
    {
        BlockType type = (BlockType)specialBlock.Info.type;

        if (type == BlockType.BlockAdd)
        {
            specialBlock.Info.type = normalBolck.Info.type;
            _blocksPool.SetMaterialAnimation(specialBlock);
            XMonoSingleton<AudioMgr>.Instance.SoundPlay("ef_colorblock");
        }
        else if (type == BlockType.BlockMinus)
        {
            // Setting the cell to null also drops the arriving block written there in
            // OnFoldingUpAnimFinished, so the hole cell ends up empty.
            aa_blocks[specialBlock.Info.x][specialBlock.Info.y] = null;
            GameObject obj = AddParticalesEffect("prefabs/blockHoleAn3d",
                _blocksPool._ballsParent, specialBlock.gameObject.transform.localPosition, true, 1.45f);
            obj.transform.localScale = Vector3.one;

            // Stored under "x_y" so RestoreSpecialBlock can find it with ClearUnUsedEffect.
            _blocksPool.AddEffectPool(specialBlock.Info.x + "_" + specialBlock.Info.y, obj);
            _blocksPool.SetBlockType(obj.transform.Find("block_blue"), normalBolck.Info.type);

            // The hole is pushed 100 units back on z until it is recycled; GameReplay resets z to
            // 0 for blocks that are kept.
            specialBlock.gameObject.transform.localPosition += new Vector3(0, 0, 100);

            // Keeps one record per hole and colour, which RightBlacksOfClearHole reads on replay.
            bool isAdd = false;
            for (int i = 0; i < blacksOfClearHole.Count; i++)
            {
                if (blacksOfClearHole[i].x == specialBlock.Info.x && blacksOfClearHole[i].y == specialBlock.Info.y
                    && blacksOfClearHole[i].type == normalBolck.Info.type)
                {
                    isAdd = true;
                }
            }
            if (!isAdd)
                blacksOfClearHole.Add(new BlockModel(specialBlock.Info.x, specialBlock.Info.y, normalBolck.Info.type));

            _blocksPool.Recycle(specialBlock);

            _blocksPool.Recycle(normalBolck);
            XMonoSingleton<AudioMgr>.Instance.SoundPlay("ef_hole");
        }
        else if (type == BlockType.BlockMultiStep1)
        {
            aa_blocks[specialBlock.Info.x][specialBlock.Info.y] = null;
            AddParticalesEffect("prefabs/e_ice",
                _blocksPool._ballsParent, specialBlock.gameObject.transform.localPosition, true, 3f);
            _blocksPool.Recycle(specialBlock);
            XMonoSingleton<AudioMgr>.Instance.SoundPlay("ice_3");
        }
        else if (type == BlockType.BlockMultiStep2)
        {
            specialBlock.Info.type = (int)BlockType.BlockMultiStep1;

            AddParticalesEffect("prefabs/e_ice2",
                _blocksPool._ballsParent, specialBlock.gameObject.transform.localPosition, true, 3f);

            _blocksPool.SetBlockType(specialBlock, 0);
            XMonoSingleton<AudioMgr>.Instance.SoundPlay("ice_1");
        }
        else if (type == BlockType.BlockMultiStep3)
        {
            specialBlock.Info.type = (int)BlockType.BlockMultiStep2;
            AddParticalesEffect("prefabs/e_ice2",
                _blocksPool._ballsParent, specialBlock.gameObject.transform.localPosition, true, 3f);

            _blocksPool.SetBlockType(specialBlock, 0);
            XMonoSingleton<AudioMgr>.Instance.SoundPlay("ice_1");
        }
        else if (type == BlockType.BlockMultiStep4)
        {
            specialBlock.Info.type = (int)BlockType.BlockMultiStep3;
            AddParticalesEffect("prefabs/effect_chain",
                _blocksPool._ballsParent, specialBlock.gameObject.transform.localPosition, true, 3f);
            _blocksPool.SetBlockType(specialBlock, 0);
            XMonoSingleton<AudioMgr>.Instance.SoundPlay("ice_1");
        }

    }

    public GameObject AddParticalesEffect(string path, Transform parent, Vector3 localPos, bool autoDestroy = true, float delayTime = 3f)
    {
        // Loads the prefab from Resources on each call and places the instance at a local position
        // under parent. With autoDestroy, a delayed call destroys it, and the null check skips
        // objects that Unity has already destroyed.
        GameObject effect = Resources.Load<GameObject>(path);

        var go = Instantiate<GameObject>(effect, parent);
        go.transform.localPosition = localPos;
        if (autoDestroy)
        {
            DOVirtual.DelayedCall(
                 delayTime, () =>
                 {
                     if (go != null)
                     {
                         Destroy(go);
                     }
                 });
        }
        return go;
    }

    public void OnFoldingUpErrorAnimFinished(Block[] blocks)
    {

        // A failed fold leaves the grid unchanged: its spawned copies are recycled and input
        // reopens, with the same step-count bookkeeping as a successful fold.
        foreach (Block block in blocks)
        {
            _blocksPool.Recycle(block);
        }
        IsOpenTouch = true;
        IsCanClickBtn = true;
        GameUI.UIRefreshButton();
        if (isCanRemoveStep)
        {
            stepCount--;
            isCanRemoveStep = false;
        }
        _isPlayingAnim = false;
    }

    public void OnFoldBackAnmFinished(Block[] blocks)
    {

        // Undo animation finished. The animated blocks are recycled, and input stays closed while
        // IsUndoAll is set; when input reopens, the UI's undo-all flag is cleared.
        foreach (Block block in blocks)
        {
            _blocksPool.Recycle(block);
        }

        IsOpenTouch = !IsUndoAll;
        IsCanClickBtn = !IsUndoAll;
        GameUI.UIRefreshButton();
        if(IsOpenTouch && GameUI.Ly_IsUndoAll)
        {
            GameUI.Ly_IsUndoAll = false;
        }
    }

    public void OnSkip()
    {
        // Fills each empty cell with a Normal block and schedules the win 0.6 seconds later.
        // Invoke finds the method by name, so renaming OnSkipFinish breaks the skip.
        for (int i = 0; i < curLevelModel.width; ++i)
        {
            for (int j = 0; j < curLevelModel.height; ++j)
            {
                if (aa_blocks[i][j] == null)
                {
                    aa_blocks[i][j] = _blocksPool.PopBlockInGame(new BlockModel(i, j, (int)BlockType.BlockNormal),
                        new Vector2(curLevelModel.width, curLevelModel.height), true, false);
                }
            }
        }
        Invoke("OnSkipFinish", 0.6f);
    }
    void OnSkipFinish()
    {
        // Same win bookkeeping as AnimationFinishState, without the 3-second effect.
        GameOver(isSuccess: true);
        IsGameOver = true;
        int CurrentLeverIndex = DataMgr.Instance.GetCurrentLevelIndex() + 1;
        if (DataMgr.Instance.GetIsLastLevel(CurrentLeverIndex))
        {
            IsGameOver = false;
        }
    }

    public void OnReplay()
    {
        // Reverts the board to its starting layout while keeping colours that are already solved.
        // A type counts as solved when its blocks cover each of its result cells and match their
        // count; other blocks not at a starting position are removed with an animation.
        Dictionary<int, List<Block>> currentList = new Dictionary<int, List<Block>>();
        bool isPerfect = true;//当前盘面状态是否完全正确

        for (int i = 0; i < curLevelModel.width; i++)
        {
            for (int j = 0; j < curLevelModel.height; j++)
            {
                Block block = aa_blocks[i][j];
                if (block != null)
                {
                    // Leaves out types in the range from Add to Gold, so only colour blocks are
                    // compared with the result.
                    if (block.Info.type > (int)BlockType.BlockGold || block.Info.type < (int)BlockType.BlockAdd)
                    {
                        if (currentList.ContainsKey(block.Info.type))
                        {
                            currentList[block.Info.type].Add(block);
                        }
                        else
                        {
                            currentList.Add(block.Info.type, new List<Block>());
                            currentList[block.Info.type].Add(block);
                        }
                    }
                }
            }
        }

        if (noHitBlockType == null)
        {
            noHitBlockType = new List<int>();
        }
        else
        {
            noHitBlockType.Clear();
        }

        foreach (int type in currentList.Keys)
        {
            //判管重复的颜色块不会碰撞
            if (IsSamePosByType(type, currentList[type]) && currentList[type].Count == ResultNum(type))
            {
                noHitBlockType.Add(type);
            }
            else
            {
                //隐藏所有相关的block
                foreach (Block block in currentList[type])
                {
                    bool isExist = false;
                    foreach (BlockModel bm in curLevelModel.blocks)
                    {
                        if (bm.x == block.Info.x && bm.y == block.Info.y && bm.type == block.Info.type)
                        {
                            isExist = true;
                        }
                    }
                    //回退
                    if (!isExist)
                    {
                        isPerfect = false;
                        aa_blocks[block.Info.x][block.Info.y] = null;
                        block.PlayRemoveAnim();
                    }
                    else
                    {
                        block.transform.localPosition = new Vector3(block.transform.localPosition.x, block.transform.localPosition.y, 0);
                    }
                }
            }
        }
        // With nothing removed, GameReplay runs at once. Otherwise it waits 1.2 seconds for the
        // remove animations to finish.
        if (isPerfect)
        {
            GameReplay();
        }
        else
        {

            XMonoSingleton<AudioMgr>.Instance.SoundPlay("woodJump");

            Invoke("GameReplay", 1.2f);
        }

        //回退会释放创建寄生生物，需要重置寄生生物的层次关系
        foreach (BlockModel m in curLevelModel.blocks)
        {
            // Specials may have been consumed or changed by folds, so each starting special model
            // is rebuilt afterwards.
            if ((m.type >= (int)BlockType.BlockAdd) && (m.type <= (int)BlockType.BlockMultiStep4))
            {
                ReSetSpecialBlocks(m);
            }
        }
    }
    //挖坑多色时，多色坑的颜色应该是相同的
    int RightBlacksOfClearHole(int x, int y)
    {
        // Returns the type recorded for the hole at (x, y), with later records overriding earlier
        // ones, or -1 if none exists.
        int type = -1;
        for (int i = 0; i < blacksOfClearHole.Count; i++)
        {
            if (blacksOfClearHole[i].x == x && blacksOfClearHole[i].y == y)
            {
                type = blacksOfClearHole[i].type;
            }
        }

        return type;
    }

    /// <summary>
    /// Add and Minus are re-created only in empty cells, and a hole that holds a solved colour
    /// stays filled. A MultiStep drops one level for each distinct colour next to it that is not at
    /// that colour's starting position; the four flags only matter together.
    /// </summary>
    void ReSetSpecialBlocks(BlockModel info)
    {
        int type = info.type;
        switch (type)
        {
            case (int)BlockType.BlockAdd:
                {
                    if (aa_blocks[info.x][info.y] == null)
                    {
                        aa_blocks[info.x][info.y] = _blocksPool.PopBlockInGame(info,
                        new Vector2(curLevelModel.width, curLevelModel.height), false, false);
                    }
                    break;
                }
            case (int)BlockType.BlockMinus:
                {
                    if (aa_blocks[info.x][info.y] == null && !noHitBlockType.Contains(RightBlacksOfClearHole(info.x, info.y)))
                    {
                        aa_blocks[info.x][info.y] = _blocksPool.PopBlockInGame(info,
                        new Vector2(curLevelModel.width, curLevelModel.height), false, false);
                    }
                    break;
                }
            case (int)BlockType.BlockMultiStep1:
            case (int)BlockType.BlockMultiStep2:
            case (int)BlockType.BlockMultiStep3:
            case (int)BlockType.BlockMultiStep4:
                {
                    bool isHaveLeft = true;
                    bool isHaveDow = true;
                    bool isHaveRight = true;
                    bool isHaveUp = true;
                    int stepTimes = 0;
                    List<int> originType = new List<int>(4);
                    //Left
                    if (info.x - 1 >= 0 && aa_blocks[info.x - 1][info.y] != null)
                    {
                        int type1 = aa_blocks[info.x - 1][info.y].Info.type;
                        // Counts plain colour types only: values above Gold, or between Normal and
                        // Add.
                        if ((type1 > (int)BlockType.BlockGold) || (type1 > (int)BlockType.BlockNormal && type1 < (int)BlockType.BlockAdd))
                        {
                            if (!IsOriginExist(aa_blocks[info.x - 1][info.y].Info))
                            {
                                if (!originType.Contains(type1))
                                {
                                    originType.Add(type1);
                                    stepTimes++;
                                }
                                isHaveRight = false;
                            }
                        }
                    }
                    //Right
                    if (info.x + 1 < curLevelModel.width && aa_blocks[info.x + 1][info.y] != null)
                    {
                        int type2 = aa_blocks[info.x + 1][info.y].Info.type;
                        if ((type2 > (int)BlockType.BlockGold) || (type2 > (int)BlockType.BlockNormal && type2 < (int)BlockType.BlockAdd))
                        {
                            if (!IsOriginExist(aa_blocks[info.x + 1][info.y].Info))
                            {
                                if (!originType.Contains(type2))
                                {
                                    originType.Add(type2);
                                    stepTimes++;
                                }
                                isHaveLeft = false;
                            }
                        }
                    }
                    //Down
                    if (info.y - 1 >= 0 && aa_blocks[info.x][info.y - 1] != null)
                    {
                        int type3 = aa_blocks[info.x][info.y - 1].Info.type;
                        if ((type3 > (int)BlockType.BlockGold) || (type3 > (int)BlockType.BlockNormal && type3 < (int)BlockType.BlockAdd))
                        {
                            if (!IsOriginExist(aa_blocks[info.x][info.y - 1].Info))
                            {
                                if (!originType.Contains(type3))
                                {
                                    originType.Add(type3);
                                    stepTimes++;
                                }
                                isHaveUp = false;
                            }
                        }
                    }
                    //Up
                    if (info.y + 1 < curLevelModel.height && aa_blocks[info.x][info.y + 1] != null)
                    {
                        int type4 = aa_blocks[info.x][info.y + 1].Info.type;
                        if ((type4 > (int)BlockType.BlockGold) || (type4 > (int)BlockType.BlockNormal && type4 < (int)BlockType.BlockAdd))
                        {
                            if (!IsOriginExist(aa_blocks[info.x][info.y + 1].Info))
                            {
                                if (!originType.Contains(type4))
                                {
                                    originType.Add(type4);
                                    stepTimes++;
                                }
                                isHaveDow = false;
                            }
                        }
                    }


                    ChangeMultiStepType(info, !(isHaveLeft && isHaveDow && isHaveRight && isHaveUp), stepTimes);

                    break;
                }
        }
    }

    /// <summary>
    /// True if curLevelModel has a model of the same type on the same cell, meaning the block is
    /// part of the starting layout.
    /// </summary>
    bool IsOriginExist(BlockModel model)
    {
        foreach (BlockModel m in curLevelModel.blocks)
        {
            if (m.type == model.type && m.x == model.x && m.y == model.y)
            {
                return true;
            }
        }

        return false;
    }
    void ChangeMultiStepType(BlockModel info, bool isExist, int times)
    {
        // Lowers the stored type value by the number of foreign neighbours. If the result falls
        // below MultiStep1, nothing is restored. For an empty cell the block is created from info,
        // and calling ReSetSpecialBlocks again now finds the cell filled, so the recursion stops
        // after one step.
        int type = isExist ? info.type - times : info.type;
        if (type >= (int)BlockType.BlockMultiStep1)
        {
            if (aa_blocks[info.x][info.y] != null)
            {
                aa_blocks[info.x][info.y].Info.type = type;
                _blocksPool.SetBlockType(aa_blocks[info.x][info.y], 0);
            }
            else
            {
                aa_blocks[info.x][info.y] = _blocksPool.PopBlockInGame(info,
                    new Vector2(curLevelModel.width, curLevelModel.height), false, false);
                ReSetSpecialBlocks(info);
            }
        }
    }
    /// <summary>
    /// Reports whether each result cell of this type holds a block of that type, and stops at the
    /// first miss. A type with no result entries gives false; for example, result cells (1,1) and
    /// (2,1) with blocks only at (1,1) also give false.
    /// </summary>
    bool IsSamePosByType(int type, List<Block> curBlockTypeNum)
    {
        bool isSame = false;
        foreach (BlockModel m in curLevelModel.result)
        {
            if (type == m.type)
            {
                isSame = false;
                foreach (Block block in curBlockTypeNum)
                {
                    if (block.Info.x == m.x && block.Info.y == m.y && m.type == block.Info.type)
                    {
                        isSame = true;
                        break;
                    }
                }
                if (!isSame)
                {
                    break;
                }
            }
        }
        return isSame;
    }
    int ResultNum(int type)
    {
        // Number of result entries of this type, which OnReplay compares with the number of
        // blocks.
        int ret = 0;
        foreach (BlockModel m in curLevelModel.result)
        {
            if (type == m.type)
            {
                ret++;
            }
        }
        return ret;
    }

    public void OnBackward()
    {
        // Undo at normal speed; OnReverse lets the caller choose the speed.
        _blockFold.OnUndo(1f);
    }

    public void OnReverse(float speed = 1f)
    {
        _blockFold.OnUndo(speed);
    }

    public void OnHint()
    {
        // Replay runs first so that noHitBlockType is up to date before the hint is built from it.
        OnReplay();
        _blockHint.CreateHint(noHitBlockType);
        _blockFold.ResetCombo();
    }

    public void OnSolve()
    {
        // Resets the combo, reverts the board, then shows hints for the whole solution, excluding
        // the solved types.
        _blockFold.ResetCombo();
        OnReplay();
        _blockHint.CreateAllHint(noHitBlockType);
    }
    #endregion
}
