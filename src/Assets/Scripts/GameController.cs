/*
 * Unity behaviour that runs a 4×4 sliding-tile game. It builds a grid of tile images, turns arrow
 * keys and pointer swipes into GameCore moves, and redraws the board from GameCore's data. Every
 * move runs in the same order: Move, then UpdateBoard to redraw the tiles and score, then
 * NewNumber to place and animate a new tile and check for game over. The best score is tracked in
 * highest during play and is written to PlayerPrefs under "intKey" only when the game ends.
 */
using ConsoleApplication1;

#region

using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#endregion

public class GameController : MonoBehaviour, IDragHandler, IPointerDownHandler
{
    private GameCore game;

    public GameObject over;
    public GameObject currentScore;
    public GameObject highScore;
    /// <summary>
    /// Tile views indexed [row, column] the same way as GameCore's board, so board[i, j] is always
    /// drawn by sprite[i, j].
    /// </summary>
    private SpriteControl[,] sprite;

    //触控对象
    private Direction? dir; //纪录滑动方向
    /// <summary>
    /// Where the pointer went down; OnDrag measures the swipe from here.
    /// </summary>
    private Vector2 clickPos; //鼠标点击位置
    private bool isClick; //鼠标点击状态

    private int highest; //用于存储分数的变量

    private Text scoreText; //用于存放组件
    private Text highText;

    private void Start()
    {
        sprite = new SpriteControl[4, 4];
        game = new GameCore(); //创建游戏数据对象
        scoreText = currentScore.GetComponent<Text>(); //初始化组件
        highText = highScore.GetComponent<Text>();

        // Must run before UpdateBoard, which writes to every cell of sprite.
        Init(); //创建图片，实例化精灵


        game.Begin(); //开始游戏，生成第一个数
        UpdateBoard(game.getBoard()); //更新显示内容
        // PlayerPrefs.GetInt returns 0 when the key has never been written, so a first run starts
        // from zero.
        highest = PlayerPrefs.GetInt("intKey"); //读取最高分
        highText.text = highest.ToString();
    }

    /// <summary>
    ///     初始化方块
    /// </summary>
    private void Init()
    {
        for (var i = 0; i < 4; i++)
            for (var j = 0; j < 4; j++)
                CreateSquare(i, j);
    }

    /// <summary>
    ///     生成一个方块
    /// </summary>
    /// <param name="i">行索引</param>
    /// <param name="j">列索引</param>
    private void CreateSquare(int i, int j)
    {
        // Names run from "00" to "33", with the row digit first.
        var go = new GameObject(i.ToString() + j.ToString()); //创建图片对象

        go.AddComponent<Image>(); //添加组件
        go.transform.SetParent(transform, false); //设置父对象

        // Image must already be present, because SpriteControl caches it in Awake, which runs
        // during AddComponent on an active object.
        var sq = go.AddComponent<SpriteControl>(); //实例化精灵

        // Value 0 is the empty-cell image, so the atlas needs a sprite named "0".
        sq.SetSprite(0); //设置 空白图片
        sprite[i, j] = sq; //将控件放入数组
    }

    /// <summary>
    ///     更新屏幕显示内容
    /// </summary>
    /// <param name="board">数据对象</param>
    private void UpdateBoard(int[,] board)
    {
        scoreText.text = game.score.ToString(); //更新分数

        for (var i = 0; i < 4; i++)
            for (var j = 0; j < 4; j++)
                sprite[i, j].SetSprite(board[i, j]); //根据数据对象的值确定组件是否开启可显示

        //更新最高分
        if (highest < game.score)
        {
            // highest only ever rises during play; GameOver is what persists it.
            highest = game.score;
            highText.text = highest.ToString();
        }
    }

    /// <summary>
    ///     游戏结束,保存最高分,并显示Game Over
    /// </summary>
    private void GameOver()
    {
        over.GetComponent<Text>().enabled = true;
        PlayerPrefs.SetInt("intKey", highest);
    }

    /// <summary>
    ///     生成新的随机数
    /// </summary>
    private void NewNumber()
    {
        Index loc;
        int num;

        //生成新的数字
        game.GenerateNewNum(out loc, out num);

        //如果返回的数字大于0 则将其显示在方块上面
        if (num > 0)
        {
            // CIndex is the row and RIndex the column, as FindEmpty builds Index. The new tile is
            // drawn here because UpdateBoard ran before the tile was placed.
            sprite[loc.CIndex, loc.RIndex].SetSprite(num); //显示数字图片
            sprite[loc.CIndex, loc.RIndex].CreateEffect(); //生成新的数字动画

        }

        //如果游戏结束
        if (game.gameOver)
            GameOver();
    }

    //游戏循环
    private void Update()
    {
        // The branches are exclusive, so at most one move happens per frame, even if several
        // arrows go down together.
        if (Input.GetKeyDown(KeyCode.UpArrow)) // 上方向键  GetKeyDown只返回点击按键的瞬间 GetKey返回按键状态
        {
            game.Move(Direction.up);

            //显示数据到PC屏幕
            UpdateBoard(game.getBoard());

            //生成新的数字
            NewNumber();
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow)) //下方向键
        {
            game.Move(Direction.down);

            //显示数据到PC
            UpdateBoard(game.getBoard());

            //生成新的数字
            NewNumber();
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow)) //右方向键
        {
            game.Move(Direction.right);

            //显示数据到PC
            UpdateBoard(game.getBoard());

            //生成新的数字
            NewNumber();
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow)) //左方向键
        {
            game.Move(Direction.left);

            //显示数据到PC
            UpdateBoard(game.getBoard());

            //生成新的数字
            NewNumber();
        }
    }

    /// <summary>
    ///     鼠标点击(按下)
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerDown(PointerEventData eventData)
    {
        clickPos = eventData.position; //鼠标点击坐标
        isClick = true; //鼠标点击状态
        // Reset so a direction left from the previous swipe cannot trigger a move before this drag
        // passes the threshold.
        dir = null;
    }

    /// <summary>
    ///     鼠标拖动
    /// </summary>
    /// <param name="eventData"></param>
    public void OnDrag(PointerEventData eventData)
    {
        if (!isClick)
            return;
        var delta = eventData.position - clickPos; //鼠标滑动前后的坐标差
        // 7 is the minimum drag distance. When |x| equals |y|, neither branch fires and dir stays
        // null, so no move happens.
        if (Math.Abs(delta.x) > Math.Abs(delta.y) && delta.magnitude > 7) //鼠标在水平方向滑动差大于竖直方向的坐标差绝对值
        {
            if (delta.x > 0) //右滑
                dir = Direction.right;
            else //左滑
                dir = Direction.left;
        }
        else if (Math.Abs(delta.x) < Math.Abs(delta.y) && delta.magnitude > 7)
        {
            if (delta.y > 0) //上移
                dir = Direction.up;
            else //下移
                dir = Direction.down;
        }

        //滑动距离不足时不移动
        if (dir == null)
            return;

        game.Move(dir.Value);
        UpdateBoard(game.getBoard());
        NewNumber();
        // Ends this gesture, so the rest of the drag is ignored until the next pointer down.
        isClick = false;
    }



    /// <summary>
    ///     重开一局
    /// </summary>
    public void NewGame()
    {
        // Begin clears only the board, so score and gameOver are reset here; hiding the text
        // undoes GameOver.
        game.score = 0;
        game.gameOver = false;
        over.GetComponent<Text>().enabled = false;
        game.Begin();
        UpdateBoard(game.getBoard());
    }
}
