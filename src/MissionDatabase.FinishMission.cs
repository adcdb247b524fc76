/*
 * Ends a mission over several calls. Each call clears tutorials and adds elapsed time to the
 * mission's finishTimer, and it returns false until that reaches timeToFinish. On the finishing
 * call it takes the mission's people off the grid and out of the shared MissionControl target
 * lists, marks the mission completed, unlocks later missions and calls clearMission. clearMission
 * resets the shared guard and survey lists and tile rings, then removes prohibited zones according
 * to the mission index.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;

namespace Hypno
{
    public static partial class MissionDatabase
    {
        public static bool finishMission(Mission m, DrawingField field, GameTime gameTime)
        {
            Tutorials.clearTuts();
            // The alert appears only while finishTimer is still zero, which is before any elapsed
            // time has been added.
            if (m.announce && m.finishTimer == 0)
            {
                List<String> alert = new List<String>();
                alert.Add("Mission Complete and Saved!");
                alert.Add(m.title);
                field.newAlert(alert, false);
            }
            // This uses only the millisecond part of the elapsed time. At 16 ms per call and a
            // timeToFinish of 3000, the mission finishes on the 188th call.
            m.finishTimer += gameTime.ElapsedGameTime.Milliseconds;

            if (m.finishTimer >= m.timeToFinish)
            {
                foreach (Person p in m.missionPeople)
                {
                    // Only living people are taken off their tile's population, but every mission
                    // person leaves the target lists.
                    if (p.alive)
                        field.grid[p.getTileInfo().Number].getPop().Remove(p); 
                    MissionControl.missionTargets.getSubList().Remove(MissionControl.missionTargets.findNode(p.getName()));
                    MissionControl.missionTargetsList.Remove(p);
                }
                // The generic target entries go as well, so no mission-target options remain once
                // the mission ends.
                MissionControl.missionTargets.getSubList().Remove(MissionControl.missionTargets.findNode("%2Any Mission Target"));
                MissionControl.missionTargets.getSubList().Remove(MissionControl.missionTargets.findNode("Any Guard"));            

                // A negative index means the mission has no slot in the completed array.
                if (m.myIndex >= 0)
                    MissionControl.completed[m.myIndex] = true;

                foreach (int i in m.unlock)
                    MissionControl.available[i] = true;

                clearMission(m, field);
                
                return true;
            }
            else return false;
        }

        public static void clearMission(Mission m, DrawingField field)
        {
            MissionControl.guardsList.Clear();
            MissionControl.surveyTiles.Clear();
            // Every tile's ring is switched off, whichever mission ends.
            foreach (Tile t in field.grid)
                t.disableRing();

            if (m.myIndex == 6)
            {
                field.removeProhibZone(0);
            }

            if (m.myIndex == 8)
            {
                field.removeProhibZone(0);
            }

            if (m.myIndex == 10)
            {
                field.removeProhibZone(0);
                // Zone index 0 is removed twice for this mission.
                field.removeProhibZone(0);
                if (MissionControl.eyeBearer != null)
                    MissionControl.eyeBearer.takeEyes();
            }

            if (m.myIndex == 14)
            {
                field.removeProhibZone(0);
            }

            if (m.myIndex == 16)
            {
                field.removeProhibZone(0);
                // Finishing this mission gives the character its abilities.
                field.character.hasAbilities = true;
                if (MissionControl.eyeBearer != null)
                    MissionControl.eyeBearer.takeEyes();
            }

            if (m.myIndex == 20)
            {
                field.removeProhibZone(0);
            }

            if (m.myIndex == 22)
            {
                try   // a zone may already have been removed
                {
                    field.removeProhibZone(0);
                    field.removeProhibZone(0);
                } catch { }
            }

            if (m.myIndex == 26)
            {
                // Index 0 is removed repeatedly until removeProhibZone throws, so every zone is
                // cleared.
                bool noneLeft = false;
                while (!noneLeft)
                {
                    try { field.removeProhibZone(0); }
                    catch { noneLeft = true; }
                }
            }

            if (m.myIndex == 28)
            {
                field.removeProhibZone(0);
            }

        }
    }
}
