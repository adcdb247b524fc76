/*
 * Describes one tile of a grid numbered row by row: its number, the grid size, the row and column
 * derived from them, a position, a building name and tagged lists of nearby tiles. Because this is
 * a struct, a copy gets its own numbers but shares the same Nearest and NearestTags list objects.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

// Contains information about each tile (number, height, width, row, column)

namespace Hypno
{
    public struct TileInfo
    {
        private int num;
        private int width;
        private int height;
        private int row;
        private int col;
        private int entrance;
        private List<int> nearests;
        private List<string> nearestTags;
        private Vector2 position;
        private string building;


        public TileInfo(int n, int w, int h)
        {
            num = n;
            width = w;
            height = h;
            row = -1;
            col = -1;
            entrance = 1;
            nearests = new List<int>();
            nearestTags = new List<string>();
            position = new Vector2(0, 0);
            building = "";

            // calculates the row and column based on the number, width, and height
            int[] temp = new int[height];

            // temp holds the first number of each row, width*i. Row is the i whose range from
            // temp[i] up to temp[i+1] contains num, and the last row is taken if no earlier row
            // matched, so numbers past the grid land there. Example: width 4, height 3 and num 6
            // give temp 0,4,8 and row 1.
            for (int i = 0; i < temp.Length; ++i)
            {
                temp[i] = width * i;
            }

            for (int i = 0; i < temp.Length; ++i)
            {
                if (i + 1 != temp.Length)
                {
                    if (num >= temp[i] && num < temp[i+1])
                    {
                        row = i;
                    }
                }else
                    if(row == -1)
                        row = i;
            }

            // Column is the offset from the row's first number, checked from 0 through width, so
            // num 6 in row 1 gives 6-4 = 2. A number too far past the last row's start, such as 20
            // in that grid, leaves col at -1.
            for (int i = 0; i < width+1; ++i)
            {
                if (num == temp[row] + i)
                {
                    col = i;
                }
            }

        }

        public int Number
        {
            get { return num; }
            set { num = value; }
        }

        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        public int Row
        {
            get { return row; }
            set { row = value; }
        }

        public int Column
        {
            get { return col; }
            set { col = value; }
        }

        public int Entrance
        {
            get { return entrance; }
            set { entrance = value; }
        }

        public List<int> Nearest
        {
            get { return nearests; }
            set { nearests = value; }
        }

        public List<string> NearestTags
        {
            get { return nearestTags; }
            set { nearestTags = value; }
        }

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        public string Building
        {
            get { return building; }
            set { building = value; }
        }

        /// <summary>
        /// Nearest and NearestTags are parallel lists: the first tag equal to str picks the entry
        /// at the same position in Nearest, and -1 is returned when no tag matches.
        /// </summary>
        public int getNearest(string str)
        {
            for (int i = 0; i < nearestTags.Count; ++i)
            {
                if(nearestTags.ElementAt(i) == str)
                    return nearests.ElementAt(i);
            }

            return -1;
        }
    }
}
