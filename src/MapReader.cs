/*
 * Holds one tile string, a row-end flag and an entrance number, all set through the constructor
 * and all readable and writable through matching properties.
 */
using System;

namespace Hypno
{
    public class MapReader
    {
        private string tile;
        private bool rowEnd;
        private int entrance;

        /// <summary>
        /// Stores the arguments unchanged, so a null tile stays null.
        /// </summary>
        public MapReader(string t, bool r, int e)
        {
            tile = t;
            rowEnd = r;
            entrance = e;
        }

        public String Tile
        {
            get { return tile; }
            set { tile = value; }
        }
        public Boolean End
        {
            get { return rowEnd; }
            set { rowEnd = value; }
        }
        public int Entrance
        {
            get { return entrance; }
            set { entrance = value; }
        }
    }
}
