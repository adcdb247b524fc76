/*
 * Stores a cinematic's dialogue as an ordered list of lines, each holding a text, a name, a file
 * name and an effect number. A queue alongside it keeps the effect numbers in the order the lines
 * were added. Callers fetch lines by index, use isLastLine to find the end, and peek the front
 * effect. addBreaks word-wraps text on its own.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Hypno
{
    public class Cinematic
    {
        Mission curMission;

        List<CineLine> lines;

        public bool done = false;
        public Queue<int> follow = new Queue<int>();

        public Cinematic(int missionType)
        {
            lines = new List<CineLine>();
            // If the current mission index is out of range, curMission stays null.
            if (MissionControl.curMission < MissionControl.curMissions.Count) curMission = MissionControl.curMissions[MissionControl.curMission];
        }
        public void addLine( string text, string name, string fileName, int effect = -1 )
        {
            lines.Add( new CineLine( text, name, fileName, effect ));
            follow.Enqueue(effect);
        }
        public int followPeek()
        {
            if (follow.Count > 0)
                return follow.Peek();
            // An empty queue returns -1, which is also addLine's default effect.
            return -1;
        }
        public int lineCount()
        {
            return lines.Count;
        }
        public static string addBreaks(string line, int charsPerLine)
        {
            string result = "";
            int lineLength = 0;
            foreach (string word in line.Split(' '))
            {
                // The first word on a line never wraps, so a word longer than charsPerLine stays
                // unbroken. For example, "aa bbb cc" at 6 gives "aa bbb\ncc\n", since 6+1+2
                // exceeds 6.
                if (lineLength > 0 && lineLength + 1 + word.Length > charsPerLine)
                {
                    result += "\n";
                    lineLength = 0;
                }
                else if (lineLength > 0)
                {
                    result += " ";
                    lineLength++;
                }
                result += word;
                lineLength += word.Length;
            }
            return result + "\n";
        }
        public CineLine getCurLine( int curLine )
        {
            // An index outside the list throws ArgumentOutOfRangeException.
            return lines[curLine];
        }
        public bool isLastLine( int curLine )
        {
            // With no lines, no index matches, because Count - 1 is -1.
            if (curLine == lines.Count - 1)
                return true;
            return false;
        }
    }
    public class CineLine
    {
        string text;
        string name;
        string fileName;
        int effect = 0;

        public CineLine( string text, string name, string fileName, int effect )
        {
            this.text = text;
            this.name = name;
            this.fileName = fileName;
            this.effect = effect;
        }

        public string getText()
        {
            return text;
        }
        public string getName()
        {
            return name;
        }
        public string getFile()
        {
            return fileName;
        }
        public int getEffect()
        {
            return effect;
        }
    }
}
