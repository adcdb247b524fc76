using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Hypno
{
    public class Cinematic
    {
        Mission curMission;

        List<CineLine> lines;

        public Cinematic(int missionType)
        {
            lines = new List<CineLine>();
            curMission = MissionControl.curMissions[MissionControl.curMission];
        }
        public void addLine( string text, string name, string fileName, int effect = 0 )
        {
            lines.Add( new CineLine( text, name, fileName, effect ));
        }
        public CineLine getCurLine( int curLine )
        {
            return lines[curLine];
        }
        public bool isLastLine( int curLine )
        {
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
