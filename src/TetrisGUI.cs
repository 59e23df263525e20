/*
 * Runs a falling-block minigame drawn with Unity's immediate-mode GUI. StartTetrisGame builds the
 * field grid, hooks ProcessInput into GUIController's input event and starts LowerBlocks, which
 * calls DropPieces on each interval. DropPieces moves active pieces down one row, settles the ones
 * that cannot move and spawns the next piece once none are falling. The blocks grid holds both
 * settled blocks and active pieces' blocks, and each move or rotation keeps it in step by removing
 * a piece's blocks, changing the piece, then adding them back. StopTetrisGame scores the settled
 * pieces when a piece cannot spawn or settles above killLine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// GUI for Tetris-game
/// </summary>
public class TetrisGUI : IngameGUI
{
    /// <summary>
    /// Drawn stretched over the whole screen rect behind the field; skipped when unset.
    /// </summary>
    public Texture2D background;
    protected enum Direction { LEFT, RIGHT };
    /// <summary>
    /// Top-left corner of the field as fractions of screen width and height; DrawTetrisGUI
    /// multiplies them by the screen size each frame.
    /// </summary>
    public Vector2 drawOffset;
    /// <summary>
    /// Both rects are fractions of the screen size and are turned into pixels when drawn.
    /// </summary>
    public Rect completedLinesRect;
    public Rect nextPiecePreviewRect;
    /// <summary>
    /// Only each style's normal background texture is drawn; taps on the buttons are hit-tested by
    /// hand in ProcessInput.
    /// </summary>
    public GUIStyle up, down, left, right;
    /// <summary>
    /// Button positions as fractions of the CameraController screen width and height, used by both
    /// drawing and hit-testing.
    /// </summary>
    public Vector2 upPos, downPos, leftPos, rightPos;
    /// <summary>
    /// Seconds a held touch button waits before it repeats its move or rotation.
    /// </summary>
    public float repeatMoveTime = 0.5f, repeatRotateTime = 0.5f;
    private float lastRotate = 0, lastLeft = 0, lastRight = 0, lastDown = 0;
    /// <summary>
    /// Button size in pixels, not scaled with the screen, used by both drawing and hit-testing.
    /// </summary>
    private float arrowButtonWidth = 56, arrowButtonHeight = 56;

    /// <summary>
    /// Handle returned by GUIController; while it is null the game GUI is not shown.
    /// </summary>
    protected GUIController.GUIBlock tetrisBlock;

    protected GUIController.GUIBlock startNotification;

    public int rows = 26;
    public int columns = 10;
    /// <summary>
    /// A piece that settles with any block in rows 0 to killLine - 1 ends the game.
    /// </summary>
    public int killLine = 3;

    public float startBlockDropInterval = 1f;
    /// <summary>
    /// Not read anywhere, so the drop interval stays at startBlockDropInterval for
    /// the whole round.
    /// </summary>
    public float blockDropSpeedIncrease = 0.04f;
    public AudioClip[] aliveClips = new AudioClip[0];

    /// <summary>
    /// Field grid holding settled blocks, active pieces' blocks and texture-less wall blocks; null
    /// means an empty cell. A new grid is made on each start.
    /// </summary>
    protected Map2D<Tetris.Block> blocks = new Map2D<Tetris.Block>();
    /// <summary>
    /// Pieces still falling. A piece leaves this list when it settles, and its blocks then stay in
    /// the grid as settled blocks.
    /// </summary>
    protected List<Tetris.Piece> pieces = new List<Tetris.Piece>();

    /// <summary>
    /// Counts settled pieces rather than single blocks; it is shown as the score and used by
    /// StopTetrisGame.
    /// </summary>
    protected int blocksUsed = 0;
    protected bool isPlaying = false;

    protected Tetris.Piece nextPiece = null;

    /// <summary>
    /// Base seconds between a live piece's random actions; MoveLivePiece adds up to half a second
    /// more.
    /// </summary>
    public float liveMoveInterval = 3f;
    protected float blockDropInterval = 1f;

    public TetrisGUI()
    {
        drawOffset = new Vector2(0.341f, 0.120f);
        completedLinesRect = new Rect(0f, 0f, 0f, 0f);
        nextPiecePreviewRect = new Rect(0f, 0f, 0f, 0f);
    }

    protected override void Init()
    {
        base.Init();

        ShowTetrisGUI();
    }

    public override void Clear()
    {
        base.Clear();
        HideTetrisGUI();
    }

    /// <summary>
    /// The null check keeps repeated calls from opening a second notification or GUI block.
    /// Pressing the notification's button starts the game.
    /// </summary>
    protected void ShowTetrisGUI()
    {
        if (tetrisBlock == null)
        {
            startNotification = GUIController.get.ShowNotification(Local.STR["StartTetris"], Local.STR["TitleTetris"],
                                            Notification.OKButton(Local.STR["StartGame"], StartTetrisGame));
            tetrisBlock = GUIController.get.ShowBlock(DrawTetrisGUI);
        }
    }

    /// <summary>
    /// Both handles are closed and cleared together, so ShowTetrisGUI can open them again.
    /// </summary>
    protected void HideTetrisGUI()
    {
        if (tetrisBlock != null && GUIController.exist)
        {
            GUIController.get.CloseBlock(tetrisBlock);
            GUIController.get.CloseBlock(startNotification);

            startNotification = null;
            tetrisBlock = null;
        }
    }

    /// <summary>
    /// Cell size is blockSize scaled from a 960 by 540 reference. On a 1920-wide screen with
    /// blockSize 20 and drawOffset.x 0.341, for example, column 3 is drawn at 3 * 20 * 2 + 0.341 *
    /// 1920 = 774.72.
    /// </summary>
    protected void DrawTetrisGUI(GUIController.GUIBlock guiBlock)
    {
        Rect screen = CameraController.get.screenRect;

        Vector2 offset = new Vector2(drawOffset.x * screen.width, drawOffset.y * screen.height);

        //draw background
        if (background)
            GUI.DrawTexture(screen, background);

        float widthCoefficient = CameraController.get.screenRect.width / 960f;
        float heightCoefficient = CameraController.get.screenRect.height / 540f;

        GUI.BeginGroup(screen);

        //draw blocks
        for (int row = 0; row < blocks.rows; row++)
        {
            for (int column = 0; column < blocks.columns; column++)
            {
                DrawBlock(blocks[row, column],
                          column * TetrisController.get.blockSize * widthCoefficient + offset.x,
                          row * TetrisController.get.blockSize * heightCoefficient + offset.y);
            }
        }

        DrawCompletedLines();
        DrawNextPiecePreview();
        DrawArrowButtons();

        GUI.EndGroup();
    }

    /// <summary>
    /// Null cells and texture-less wall blocks draw nothing. Each block is turned about its centre
    /// by its own rotation, and GUI.matrix is reset to identity afterwards so later draws are not
    /// rotated.
    /// </summary>
    protected void DrawBlock(Tetris.Block block, float x, float y)
    {
        float widthCoefficient = CameraController.get.screenRect.width / 960f;
        float heightCoefficient = CameraController.get.screenRect.height / 540f;

        if (block != null && block.texture)
        {
            Rect blockRect = new Rect(x,
                                      y,
                                      TetrisController.get.blockSize * widthCoefficient,
                                      TetrisController.get.blockSize * heightCoefficient);
            Vector2 pivot = new Vector2(blockRect.x + blockRect.width / 2f,
                                        blockRect.y + blockRect.height / 2f);

            GUIUtility.RotateAroundPivot(block.rotation, pivot);
            GUI.DrawTexture(blockRect, block.texture, ScaleMode.StretchToFill, false);
            GUI.matrix = Matrix4x4.identity;
        }
    }

    /// <summary>
    /// Centres two lines in the scaled rect: the localized score caption and blocksUsed in the
    /// NumberString skin style.
    /// </summary>
    protected void DrawCompletedLines()
    {
        Rect screen = CameraController.get.screenRect;

        Rect completedLinesRectReal = new Rect(completedLinesRect.x * screen.width,
                                               completedLinesRect.y * screen.height,
                                               completedLinesRect.width * screen.width,
                                               completedLinesRect.height * screen.height);

        GUILayout.BeginArea(completedLinesRectReal);

        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Label((Local.STR["Score"] + ":"));
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Label(blocksUsed.ToString(), GUI.skin.GetStyle("NumberString"));
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.FlexibleSpace();

        GUILayout.EndArea();
    }

    /// <summary>
    /// Centres the piece's whole grid, empty cells included, in the preview rect. A 200-pixel-wide
    /// rect and a 4-column piece with 20-pixel cells give x = rect.x + (200 - 80) / 2 = rect.x +
    /// 60.
    /// </summary>
    protected void DrawNextPiecePreview()
    {
        Rect screen = CameraController.get.screenRect;

        Rect nextPiecePreviewRectReal = new Rect(nextPiecePreviewRect.x * screen.width,
                                                 nextPiecePreviewRect.y * screen.height,
                                                 nextPiecePreviewRect.width * screen.width,
                                                 nextPiecePreviewRect.height * screen.height);

        if (nextPiece != null)
        {
            float widthCoefficient = CameraController.get.screenRect.width / 960f;
            float heightCoefficient = CameraController.get.screenRect.height / 540f;

            float x = nextPiecePreviewRectReal.x + (nextPiecePreviewRectReal.width - nextPiece.blocks.columns * TetrisController.get.blockSize * widthCoefficient) / 2f;
            float y = nextPiecePreviewRectReal.y + (nextPiecePreviewRectReal.height - nextPiece.blocks.rows * TetrisController.get.blockSize * heightCoefficient) / 2f;

            for (int row = 0; row < nextPiece.blocks.rows; row++)
            {
                for (int column = 0; column < nextPiece.blocks.columns; column++)
                {
                    DrawBlock(nextPiece.blocks[row, column],
                              column * TetrisController.get.blockSize * widthCoefficient + x,
                              row * TetrisController.get.blockSize * heightCoefficient + y);
                }
            }
        }
    }

    /// <summary>
    /// These rects must match the ones built in ProcessInput, or taps would miss the drawn arrows.
    /// </summary>
    protected void DrawArrowButtons()
    {
        //up - rotate
        GUI.DrawTexture(new Rect(
            upPos.x * CameraController.get.screenWidth,
            upPos.y * CameraController.get.screenHeight,
            arrowButtonWidth,
            arrowButtonHeight), up.normal.background);

        //down
        GUI.DrawTexture(new Rect(
            downPos.x * CameraController.get.screenWidth,
            downPos.y * CameraController.get.screenHeight,
            arrowButtonWidth,
            arrowButtonHeight), down.normal.background);

        //left
        GUI.DrawTexture(new Rect(
            leftPos.x * CameraController.get.screenWidth,
            leftPos.y * CameraController.get.screenHeight,
            arrowButtonWidth,
            arrowButtonHeight), left.normal.background);

        //right
        GUI.DrawTexture(new Rect(
            rightPos.x * CameraController.get.screenWidth,
            rightPos.y * CameraController.get.screenHeight,
            arrowButtonWidth,
            arrowButtonHeight), right.normal.background);
    }

    /// <summary>
    /// nextPiece is fetched before SpawnNewPiece because that method does nothing while nextPiece
    /// is null. ProcessInput is subscribed here and removed in StopTetrisGame. Both Retry buttons
    /// appear only on paths that also call StopTetrisGame, so a retry does not attach the handler a
    /// second time.
    /// </summary>
    public void StartTetrisGame()
    {
        Tracker.StartTimedEvent(Application.loadedLevelName + ":Played_Game");
        Debug.Log("Start: " + Application.loadedLevelName + ":Played_Game");

        GUIController.get.processInput += ProcessInput;

        isPlaying = true;
        blocksUsed = 0;

        blocks = new Map2D<Tetris.Block>(rows, columns);
        pieces = new List<Tetris.Piece>();
        blockDropInterval = startBlockDropInterval;

        SetFieldShape(ref blocks);

        nextPiece = TetrisController.get.GetRandomPiece();

        SpawnNewPiece();

        StartCoroutine(LowerBlocks());
    }

    /// <summary>
    /// Fills fixed cells with blocks that have no texture. DrawBlock skips them, but PieceIsLegal
    /// counts them as taken, so they give the field its outline and pieces settle against them.
    /// </summary>
    protected void SetFieldShape(ref Map2D<Tetris.Block> blocks)
    {        
        //set card shape
        blocks[0, 0] = new Tetris.Block(null);
        blocks[0, 1] = new Tetris.Block(null);
        blocks[0, 11] = new Tetris.Block(null);
        blocks[0, 12] = new Tetris.Block(null);

        blocks[1, 0] = new Tetris.Block(null);
        blocks[1, 1] = new Tetris.Block(null);
        blocks[1, 11] = new Tetris.Block(null);
        blocks[1, 12] = new Tetris.Block(null);

        blocks[2, 0] = new Tetris.Block(null);
        blocks[2, 1] = new Tetris.Block(null);
        blocks[2, 11] = new Tetris.Block(null);
        blocks[2, 12] = new Tetris.Block(null);

        blocks[3, 0] = new Tetris.Block(null);
        blocks[3, 1] = new Tetris.Block(null);
        blocks[3, 11] = new Tetris.Block(null);
        blocks[3, 12] = new Tetris.Block(null);

        blocks[7, 0] = new Tetris.Block(null);
        blocks[7, 1] = new Tetris.Block(null);
        blocks[7, 11] = new Tetris.Block(null);
        blocks[7, 12] = new Tetris.Block(null);

        blocks[8, 0] = new Tetris.Block(null);
        blocks[8, 12] = new Tetris.Block(null);

        blocks[9, 0] = new Tetris.Block(null);
        blocks[9, 12] = new Tetris.Block(null);

        blocks[10, 0] = new Tetris.Block(null);
        blocks[10, 12] = new Tetris.Block(null);

        blocks[11, 0] = new Tetris.Block(null);
        blocks[11, 1] = new Tetris.Block(null);
        blocks[11, 11] = new Tetris.Block(null);
        blocks[11, 12] = new Tetris.Block(null);

        blocks[12, 0] = new Tetris.Block(null);
        blocks[12, 1] = new Tetris.Block(null);
        blocks[12, 2] = new Tetris.Block(null);
        blocks[12, 10] = new Tetris.Block(null);
        blocks[12, 11] = new Tetris.Block(null);
        blocks[12, 12] = new Tetris.Block(null);

        blocks[13, 0] = new Tetris.Block(null);
        blocks[13, 1] = new Tetris.Block(null);
        blocks[13, 2] = new Tetris.Block(null);
        blocks[13, 3] = new Tetris.Block(null);
        blocks[13, 9] = new Tetris.Block(null);
        blocks[13, 10] = new Tetris.Block(null);
        blocks[13, 11] = new Tetris.Block(null);
        blocks[13, 12] = new Tetris.Block(null);

        blocks[14, 0] = new Tetris.Block(null);
        blocks[14, 1] = new Tetris.Block(null);
        blocks[14, 2] = new Tetris.Block(null);
        blocks[14, 3] = new Tetris.Block(null);
        blocks[14, 4] = new Tetris.Block(null);
        blocks[14, 5] = new Tetris.Block(null);
        blocks[14, 7] = new Tetris.Block(null);
        blocks[14, 8] = new Tetris.Block(null);
        blocks[14, 9] = new Tetris.Block(null);
        blocks[14, 10] = new Tetris.Block(null);
        blocks[14, 11] = new Tetris.Block(null);
        blocks[14, 12] = new Tetris.Block(null);
    }

    /// <summary>
    /// Scores only the gain over the stored best: with a best of 10 and blocksUsed 14, the game
    /// score rises by 4 and 14 is stored. Stopping all coroutines also ends every MoveLivePiece
    /// loop.
    /// </summary>
    public void StopTetrisGame()
    {
        //achievements
        if (blocksUsed >= 18)
        {
            InfoController.get.SetVariable("Inventory_PlanBrooks");
            InfoController.get.SetVariable("ach_stackem");
        }

        //count score
        int highscore;
        if (InfoController.get.HasVariable("stackingGameHighScore"))
            highscore = InfoController.get.GetVariable<int>("stackingGameHighScore");
        else
            highscore = 0;

        if (blocksUsed > highscore)
        {
            GameInfo.get.score += (blocksUsed - highscore);
            InfoController.get.SetVariable("stackingGameHighScore", blocksUsed);
        }

        GUIController.get.processInput -= ProcessInput;

        isPlaying = false;
        Tracker.EndTimedEvent(Application.loadedLevelName + ":Played_Game");
        Debug.Log("End: " + Application.loadedLevelName + ":Played_Game");
        StopAllCoroutines();
    }

    /// <summary>
    /// StopTetrisGame runs even when no game is running; removing a handler that is not subscribed
    /// leaves the event unchanged.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        StopTetrisGame();
    }

    protected void SpawnNewPiece()
    {
        if (nextPiece != null)
        {
            //define piece's position
            nextPiece.column = (blocks.columns - nextPiece.blocks.columns) / 2;

            //if the piece is legal - spawn, else - end the game
            if (PieceIsLegal(nextPiece))
            {                
                //add piece to the list of active pieces
                pieces.Add(nextPiece);

                //add blocks to the field
                AddBlocks(nextPiece);

                //launch Move&Rotate coroutine if it's live piece
                if (nextPiece.alive)
                {
                    // Each live piece gets its own coroutine, which ends once the piece leaves the
                    // pieces list.
                    StartCoroutine(MoveLivePiece(nextPiece));

                    // With no clips configured the clip is null, and that null is passed to
                    // PlaySound.
                    nextPiece.aliveClip = aliveClips.Length > 0 ? aliveClips[Random.Range(0, aliveClips.Length)] : null;
                    AudioController.get.PlaySound(nextPiece.aliveClip);
                }

                //fetch next piece
                nextPiece = TetrisController.get.GetRandomPiece();
            }
            else
            {
                // The game ends here when the new piece overlaps taken cells. Retry restarts the
                // game and Cont loads another level.
                GUIController.get.ShowNotification(string.Format(Local.STR["EndTetris"],blocksUsed),
                                                    Notification.Button(Local.STR["Cont"], () => { LevelLoader.get.Load("Navigator2"); }),
                                                    Notification.Button(Local.STR["Retry"], StartTetrisGame)
                                                    );
                StopTetrisGame();
            }
        }
    }

    /// <summary>
    /// Membership is checked again after each wait because the piece may have settled in the
    /// meantime. Random.Range with int bounds excludes the upper bound, so one of the four cases is
    /// picked. The sound plays even when the move or rotation is refused.
    /// </summary>
    protected IEnumerator MoveLivePiece(Tetris.Piece piece)
    {
        while (pieces.Contains(piece))
        {
            yield return new WaitForSeconds(liveMoveInterval + Random.Range(0f, 0.5f));

            if (piece != null && piece.alive && pieces.Contains(piece))
            {
                switch (Random.Range(0, 4))
                {
                    case 0:
                        MovePiece(piece, 0, -1);
                        break;
                    case 1:
                        MovePiece(piece, 0, 1);
                        break;
                    case 2:
                        RotatePiece(piece, Direction.LEFT);
                        break;
                    case 3:
                        RotatePiece(piece, Direction.RIGHT);
                        break;
                    default:
                        break;
                }
                AudioController.get.PlaySound(piece.aliveClip);
            }
        }
    }

    /// <summary>
    /// Runs until StopAllCoroutines in StopTetrisGame; blockDropInterval is read again on each
    /// pass.
    /// </summary>
    protected IEnumerator LowerBlocks()
    {
        //move blocks down every N seconds
        while (true)
        {
            yield return new WaitForSeconds(blockDropInterval);

            DropPieces();
        }
    }

    /// <summary>
    /// Pieces that cannot go one row lower are collected first and removed after the loop, since
    /// the list cannot change while it is enumerated. Each settled piece scores one if it lies
    /// fully at or below killLine; otherwise the game ends. With killLine 3, a piece at row 1 whose
    /// block sits one row into its grid reaches row 2 and ends the game.
    /// </summary>
    protected void DropPieces()
    {
        //if bottommost row of any piece meets the bottom or another piece - fell apart
        List<Tetris.Piece> piecesToRemove = new List<Tetris.Piece>();

        foreach (Tetris.Piece piece in pieces)
        {
            if (!PieceIsLegal(piece, 1, 0))
            {
                piecesToRemove.Add(piece);
            }
            else
            {
                MovePiece(piece, 1, 0);
            }
        }

        if (piecesToRemove.Count > 0)
        {
            //remove pieces
            AudioController.get.PlaySound("Tetris_Body_Drop");
            foreach (Tetris.Piece piece in piecesToRemove)
            {
                //remove block
                pieces.Remove(piece);
            }

            //award points or finish the game
            foreach (Tetris.Piece piece in piecesToRemove)
            {
                if (PieceBelowKillLine(piece))
                {
                    blocksUsed++;
                }
                else
                {
                    GUIController.get.ShowNotification(string.Format(Local.STR["EndTetris"],blocksUsed),
                                                        Notification.Button(Local.STR["Cont"], () => { LevelLoader.get.Load("Navigator2"); }),
                                                        Notification.Button(Local.STR["Retry"], StartTetrisGame)
                                                        );
                    StopTetrisGame();
                    // Returning keeps DropPieces from spawning a new piece after the game has
                    // ended.
                    return;
                }
            }
        }

        //spawn new piece if no pieces left
        if (pieces.Count <= 0)
            SpawnNewPiece();
    }

    /// <summary>
    /// Shifts a settled block one row down when the cell below is empty; blocks of active pieces
    /// are left in place. The bound row &lt; rows - 1 keeps row + 1 inside the grid.
    /// </summary>
    protected void MoveBlockDown(int row, int column)
    {
        if (row < 0 || row >= blocks.rows - 1
            || column < 0 || column >= blocks.columns)
            return;

        if (blocks[row, column] != null && !BlockBelongsToPiece(blocks[row, column])
            && blocks[row + 1, column] == null)
        {
            blocks[row + 1, column] = blocks[row, column];
            blocks[row, column] = null;
        }
    }

    /// <summary>
    /// Compares by reference against each active piece's grid, so only blocks of pieces still
    /// falling count.
    /// </summary>
    protected bool BlockBelongsToPiece(Tetris.Block block)
    {
        foreach (Tetris.Piece piece in pieces)
        {
            if (piece.blocks.Contains(block))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Writes the piece's blocks at its offset. When the position is not legal nothing is written
    /// and only a warning is logged.
    /// </summary>
    protected void AddBlocks(Tetris.Piece piece)
    {
        if (PieceIsLegal(piece))
        {
            for (int row = 0; row < piece.blocks.rows; row++)
            {
                for (int column = 0; column < piece.blocks.columns; column++)
                {
                    if (piece.blocks[row, column] != null)
                        blocks[piece.row + row, piece.column + column] = piece.blocks[row, column];
                }
            }
        }
        else
        {
            Debug.LogWarning("Piece is in an illigal position");
        }
    }

    /// <summary>
    /// Clears a cell only while it still holds the piece's own block; a cell taken by another block
    /// is left as it is and a warning is logged.
    /// </summary>
    protected void RemoveBlocks(Tetris.Piece piece)
    {
        for (int row = 0; row < piece.blocks.rows; row++)
        {
            for (int column = 0; column < piece.blocks.columns; column++)
            {
                if (piece.blocks[row, column] != null)
                {
                    if (blocks[piece.row + row, piece.column + column] == piece.blocks[row, column])
                    {
                        blocks[piece.row + row, piece.column + column] = null;
                    }
                    else
                    {
                        Debug.LogWarning("Blocks are unsynchronized");
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Checks, if piece is below kill line
    /// </summary>
    /// <param name="piece"></param>
    /// <returns></returns>
    protected bool PieceBelowKillLine(Tetris.Piece piece)
    {
        for (int row = 0; row < piece.blocks.rows; row++)
        {
            for (int column = 0; column < piece.blocks.columns; column++)
            {
                if (piece.blocks[row, column] != null)
                {
                    int newRow = piece.row + row;
                    if (newRow < killLine)
                        return false;
                }
            }
        }
        return true;
    }

    protected bool PieceIsLegal(Tetris.Piece piece)
    {
        return PieceIsLegal(piece, 0, 0);
    }

    /// <summary>
    /// Checks, if piece doesn't exceed available space
    /// </summary>
    /// <param name="piece"></param>
    /// <returns></returns>
    protected bool PieceIsLegal(Tetris.Piece piece, int dRow, int dColumn)
    {
        //check for horizontal bounds;
        for (int row = 0; row < piece.blocks.rows; row++)
        {
            for (int column = 0; column < piece.blocks.columns; column++)
            {
                if (piece.blocks[row, column] != null)
                {
                    int newRow = piece.row + row + dRow;
                    int newColumn = piece.column + column + dColumn;

                    if (newRow < 0 || newRow >= blocks.rows
                        || newColumn < 0 || newColumn >= blocks.columns
                        || (blocks[newRow, newColumn] != null && !piece.blocks.Contains(blocks[newRow, newColumn])))
                        return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Rotates the piece, tests it in place, then applies the opposite rotation; an unknown
    /// direction returns false.
    /// </summary>
    protected bool PieceIsLegal(Tetris.Piece piece, Direction direction)
    {
        bool result = false;

        switch (direction)
        {
            case Direction.LEFT:
                piece.RotateLeft();
                result = PieceIsLegal(piece);
                piece.RotateRight();
                break;
            case Direction.RIGHT:
                piece.RotateRight();
                result = PieceIsLegal(piece);
                piece.RotateLeft();
                break;
            default:
                Debug.Log("Unknown direction " + direction);
                break;
        }
        return result;
    }

    /// <summary>
    /// Blocks are removed before rotating because RemoveBlocks finds them by the piece's current
    /// layout, then added back in the new one. The piece keeps its row and column.
    /// </summary>
    protected void RotatePiece(Tetris.Piece piece, Direction direction)
    {
        if (PieceIsLegal(piece, direction))
        {
            RemoveBlocks(piece);
            AudioController.get.PlaySound("Tetris_Body_Turn");
            switch (direction)
            {
                case Direction.LEFT:
                    piece.RotateLeft();
                    break;
                case Direction.RIGHT:
                    piece.RotateRight();
                    break;
                default:
                    Debug.Log("Unknown direction " + direction);
                    break;
            }
            AddBlocks(piece);
        }
    }

    /// <summary>
    /// Uses the same remove, change, add order as RotatePiece; a refused move changes nothing and
    /// plays no sound.
    /// </summary>
    protected void MovePiece(Tetris.Piece piece, int dRow, int dColumn)
    {
        if (PieceIsLegal(piece, dRow, dColumn))
        {
            RemoveBlocks(piece);
            AudioController.get.PlaySound("Tetris_Body_Move");
            piece.row += dRow;
            piece.column += dColumn;
            AddBlocks(piece);
        }
    }

    //Input
    private enum UserAction {Rotate, MoveLeft, MoveRight, MoveDown}

    /// <summary>
    /// Kept across the press, hold and release frames of ProcessInput.
    /// </summary>
    private UserAction _lastUserAction;
    private float _lastUserActionTime;
    private bool _mouseDown;

    /// <summary>
    /// Each key press acts once on every active piece. A touch that starts inside an arrow rect
    /// acts at once and records the action and time. While the touch is held, the action repeats
    /// once more than repeatMoveTime or repeatRotateTime has passed, and release stops it. A down
    /// press at 2.0 s with repeatMoveTime 0.5 repeats on the first frame after 2.5 s.
    /// </summary>
    protected void ProcessInput()
    {
        //keyboard controls (in case you run on Mac, f.e.)
        foreach (Tetris.Piece piece in pieces)
        {
            if (Input.GetKeyDown(KeyCode.DownArrow)) //down
            {
                MovePiece(piece, 1, 0);
            }
            if (Input.GetKeyDown(KeyCode.UpArrow)) //rotate
            {
                RotatePiece(piece, Direction.RIGHT);
            }
			if (Input.GetKeyDown(KeyCode.LeftArrow)) //left
            {
                MovePiece(piece, 0, -1);
            }
            if (Input.GetKeyDown(KeyCode.RightArrow)) //right
            {
                MovePiece(piece, 0, 1);
            }
        }

        //touch
        //start touch - move or rotate at 1st
        if (Input.GetMouseButtonDown(0))
        {
            //up
            if (new Rect(
                upPos.x * CameraController.get.screenWidth,
                upPos.y * CameraController.get.screenHeight,
                arrowButtonWidth,
                arrowButtonHeight
            ).Contains(GetGUIMousePosition()))
            {
                _lastUserActionTime = Time.time;
                _lastUserAction = UserAction.Rotate;
                _mouseDown = true;

                foreach (Tetris.Piece piece in pieces)
                {
                    RotatePiece(piece, Direction.RIGHT);
                }
            }

            //down
            if (new Rect(
                downPos.x * CameraController.get.screenWidth,
                downPos.y * CameraController.get.screenHeight,
                arrowButtonWidth,
                arrowButtonHeight
            ).Contains(GetGUIMousePosition()))
            {
                _lastUserActionTime = Time.time;
                _lastUserAction = UserAction.MoveDown;
                _mouseDown = true;

                foreach (Tetris.Piece piece in pieces)
                {
                    MovePiece(piece, 1, 0);
                }
            }

            //left
            if (new Rect(
                leftPos.x * CameraController.get.screenWidth,
                leftPos.y * CameraController.get.screenHeight,
                arrowButtonWidth,
                arrowButtonHeight
            ).Contains(GetGUIMousePosition()))
            {
                _lastUserActionTime = Time.time;
                _lastUserAction = UserAction.MoveLeft;
                _mouseDown = true;

                foreach (Tetris.Piece piece in pieces)
                {
                    MovePiece(piece, 0, -1);
                }
            }

            //right
            if (new Rect(
                rightPos.x * CameraController.get.screenWidth,
                rightPos.y * CameraController.get.screenHeight,
                arrowButtonWidth,
                arrowButtonHeight
            ).Contains(GetGUIMousePosition()))
            {
                _lastUserActionTime = Time.time;
                _lastUserAction = UserAction.MoveRight;
                _mouseDown = true;

                foreach (Tetris.Piece piece in pieces)
                {
                    MovePiece(piece, 0, 1);
                }
            }
        }
        //released - stop repeatable action flow
        else if (Input.GetMouseButtonUp(0))
        {
            _mouseDown = false;
        }
        //holding
        else if (_mouseDown)
        {
            switch (_lastUserAction)
            {
                case UserAction.Rotate:
                    if (_lastUserActionTime + repeatRotateTime < Time.time)
                    {
                        _lastUserActionTime = Time.time;

                        foreach (Tetris.Piece piece in pieces)
                        {
                            RotatePiece(piece, Direction.RIGHT);
                        }
                    }
                    break;

                case UserAction.MoveDown:
                    if (_lastUserActionTime + repeatMoveTime < Time.time)
                    {
                        _lastUserActionTime = Time.time;

                        foreach (Tetris.Piece piece in pieces)
                        {
                            MovePiece(piece, 1, 0);
                        }
                    }
                    break;
                case UserAction.MoveLeft:
                    if (_lastUserActionTime + repeatMoveTime < Time.time)
                    {
                        _lastUserActionTime = Time.time;

                        foreach (Tetris.Piece piece in pieces)
                        {
                            MovePiece(piece, 0, -1);
                        }
                    }
                    break;

                case UserAction.MoveRight:
                    if (_lastUserActionTime + repeatMoveTime < Time.time)
                    {
                        _lastUserActionTime = Time.time;

                        foreach (Tetris.Piece piece in pieces)
                        {
                            MovePiece(piece, 0, 1);
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Turns Unity's bottom-up mouse y into top-down GUI y. With Screen.height 600 and screenHeight
    /// 540, for example, y becomes (540 + 600) / 2 - y = 570 - y.
    /// </summary>
    private Vector3 GetGUIMousePosition()
    {
        return new Vector3(Input.mousePosition.x, (CameraController.get.screenHeight + Screen.height) / 2f - Input.mousePosition.y, Input.mousePosition.z);
    }
}
