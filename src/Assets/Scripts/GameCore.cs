/*
 * Game rules for the 4×4 board. A move copies each row or column into the 4-cell newBoard,
 * oriented so that tiles slide toward index 0. It then compacts that line, merges equal
 * neighbours, compacts again and writes it back. Move snapshots the board into tempBoard first,
 * and GenerateNewNum compares against that snapshot. A changed board gets a new 2 or 4 on a random
 * empty cell, while an unchanged one triggers the game-over check.
 */
using System;
using System.Collections.Generic;

namespace ConsoleApplication1
{
    internal enum  Direction     //枚举  移动方向 
    {
        up,down,left,right
    }


    /// <summary>
    /// A board cell, with CIndex the row and RIndex the column, as FindEmpty fills it.
    /// </summary>
    internal struct Index
    {
        public int CIndex { get; set; }       //索引值
        public int RIndex { get; set; }
        /// <summary>
        /// this() zero-initialises the struct, so the auto-property setters may be called in the
        /// constructor under older C# rules.
        /// </summary>
        public Index(int cIndex, int rIndex) : this()
        {
            CIndex = cIndex;
            RIndex = rIndex;
        }


    }

    internal class GameCore
    {
        private readonly int[,] board;         //存放棋盘数据
        private readonly int[] newBoard;       //存放移动时的数据
        private readonly int[] temp;           //临时数据
        private readonly int[,] tempBoard;      //用于检测数据是否有变化
        /// <summary>
        /// Filled by FindEmpty. NewNum picks from it and GenerateNewNum reads the same list
        /// afterward, so it must not be refilled in between.
        /// </summary>
        private readonly List<Index> index;      //用于存储空白方格对象
        private readonly Random random;         

        /// <summary>
        /// -1 means no tile was placed. NewNum sets it; GenerateNewNum reads it and resets it.
        /// </summary>
        private int newNumIndex = -1;        //创建随机数的 索引值
       
        public bool gameOver;    //游戏是否结束判断
        public int score;        //记录分数


        public GameCore()
        {
            board = new int[4, 4];
            newBoard = new int[4];
            temp = new int[4];
            index = new List<Index>(16);
            random = new Random();
            tempBoard = new int[4, 4];
        }

        /// <summary>
        /// Returns the live array, not a copy, so callers see later moves.
        /// </summary>
        public int[,] getBoard()
        {
            return board;
        }

        private void RemoveZero()
        {
            var count = 0;        //用于记录 临时数据中非空数 的个数
            // Clearing ensures the trailing cells end up 0. For example, [0,2,0,4] gives temp
            // [2,4,0,0], which is then copied back.
            Array.Clear(temp,0,temp.Length);  //清空数据
                //收集非空数
            for (var i = 0; i < 4; i++)
            {
                if (newBoard[i] != 0)
                {
                    temp[count] = newBoard[i];
                    count++;
                }
            }

            temp.CopyTo(newBoard, 0);        //  用临时数据存储非空数数据 将移动数据替换为移动过后的数据
        }

        private void Merge()
        {
            // A single pass. After a merge, cell i+1 becomes 0, so a merged tile is not merged
            // again in the same move. For [2,2,2,2]: i=0 gives [4,0,2,2], i=2 gives [4,0,4,0], and
            // the following RemoveZero gives [4,4,0,0].
            for (var i = 0; i < 3; i++)     //因为是两两相加 所以是 0，1相加 1，2相加 2，3
            {
                if (newBoard[i] != 0 && newBoard[i + 1] == newBoard[i])  //存放数字的数组不为0 且 存放移动数据数组的i与i+1的值相等
                {
                    newBoard[i + 1] = 0;                      //则将i+1的值变为0
                    score += newBoard[i];                     //将之前的数相加赋给分数
                    newBoard[i] = 2*newBoard[i];              //此时移动数据数组i的值是两个值的和，将两个相加的数相加
                }             
            }
        }

        private void FindEmpty()
        {
            index.Clear();                                //创建新的结构体数组用于寻找空的方格
            for (var i = 0; i < 4; i++)
                for (var j = 0; j < 4; j++)
                    if (board[i, j] == 0)
                        index.Add(new Index(i, j));
        }

        //生成新的数字 确认移动后有改变再生成 如果失败则返回 -1
        public void GenerateNewNum(out Index loc, out int num)            //输出位置 数字
        {
            // One differing cell is enough; the first one found causes a single NewNum and an
            // immediate return.
            for (var j = 0; j < 4; j++)
            {
                for (var i = 0; i < 4; i++)
                {
                    if (board[i, j] != tempBoard[i, j])          //比较两个数组，如果不同则代表移动后有改变
                    {
                        NewNum();
                        if (newNumIndex != -1)                                   //索引类有效值 则输出值
                        {
                            // Valid because NewNum filled index with FindEmpty before choosing
                            // newNumIndex.
                            num = board[index[newNumIndex].CIndex, index[newNumIndex].RIndex];         //输出随机生成的数字
                            loc = new Index(index[newNumIndex].CIndex, index[newNumIndex].RIndex);
                        }
                        else
                        {
                            loc = new Index(-1,-1);
                            num = -1;
                        }
                        newNumIndex = -1;
                        return;

                    }
                }
            }
            // Reached only when the move changed nothing, so only such moves evaluate game over.
            loc = new Index(-1,-1);
            num = -1;

            gameOver = Over();             //调用结束判断
        }

        private void NewNum()
        {
            FindEmpty();
            if (index.Count == 0)         //如果索引类size为0则代表 满了，则不能再添加
                return;

            newNumIndex = random.Next(0, index.Count);      //定义随机数 数值范围为 0-index.Count

            // Of the ten outcomes 0–9, values 0–7 choose 2.
            if (random.Next(0, 10) < 8)      //创建80%概率的2  20%概率的4
                board[index[newNumIndex].CIndex, index[newNumIndex].RIndex] = 2;
            else
                board[index[newNumIndex].CIndex, index[newNumIndex].RIndex] = 4;
        }

        private void up()     //移动
        {
            // Row 0 goes to newBoard[0], so tiles move toward row 0.
            for (var j = 0; j < 4; j++)
            {
                for (var i = 0; i < 4; i++)
                    newBoard[i] = board[i, j];    //将二维数组方式向上移动的数据存储在一维数组中

                RemoveZero();               //去除为零的数据
                Merge();                 //移动
                RemoveZero();             //去除有值数据后的的0值
                for (var i = 0; i < 4; i++)
                    board[i, j] = newBoard[i];   //重新赋值到二维数组中
            }           
        }

        private void down()
        {
            for (var j = 0; j < 4; j++)
            {
                // The reversed copy puts row 3 at newBoard[0], so the shared compact-and-merge
                // pushes tiles to row 3, and the reversed write-back restores the order. right
                // does the same along each row.
                for (var i = 0; i < 4; i++)
                    newBoard[3 - i] = board[i, j];

                RemoveZero();
                Merge();
                RemoveZero();
                for (var i = 0; i < 4; i++)
                    board[i, j] = newBoard[3 - i];
            }            
        }

        private void left()
        {
            for (var i = 0; i < 4; i++)
            {
                for (var j = 0; j < 4; j++)
                    newBoard[j] = board[i, j];

                RemoveZero();
                Merge();
                RemoveZero();
                for (var j = 0; j < 4; j++)
                    board[i, j] = newBoard[j];
            }           
        }

        private void right()
        {
            for (var i = 0; i < 4; i++)
            {
                for (var j = 0; j < 4; j++)
                    newBoard[3 - j] = board[i, j];

                RemoveZero();
                Merge();
                RemoveZero();
                for (var j = 0; j < 4; j++)
                    board[i, j] = newBoard[3 - j];
            }           
        }

        public void Begin()     //开始游戏  将方格数据赋值成0  然后生成 一个随机数
        {
            for (var i = 0; i < 4; i++)
                for (var j = 0; j < 4; j++)
                    board[i, j] = 0;

            NewNum();
           
        }

        public void Move(Direction direction)
        {
            // Array.Copy treats both 4×4 arrays as 16 flat elements, so the whole board is copied.
            Array.Copy(board,tempBoard,16);  //用tempBoard来保存board的数据
            switch (direction)
            {
            case Direction.up:
                    up();      //移动后用
                break;
                case Direction.down:
                    down();
                    break;
                case Direction.left:
                    left();
                    break;
                case Direction.right:
                    right();
                    break;
                default:
                    return;     //数据为空退出
            }
        }
       
        private bool Over()           //游戏是否结束
        {
            FindEmpty();   //索引类不为0代表没满 返回false 
            // Any empty cell means a move is still possible.
            if (index.Count != 0)
                return false;

            // board[i,j] against board[i+1,j] compares vertical neighbours, and board[j,i] against
            // board[j,i+1] compares horizontal ones, so all 24 adjacent pairs are tested.
            for (var i = 0; i < 3; i++)
            {
                for (var j = 0; j < 4; j++)
                {
                    if (board[i, j] == board[i + 1, j])
                        return false;

                    if (board[j, i] == board[j, i + 1])
                        return false;
                }

            }

            return true;
                     
        }
    }
}
