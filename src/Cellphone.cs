/*
 * Shows a contacts menu over the game and carries out calls and mission resets from it. toggle
 * makes it visible and rebuilds the contact list from MissionControl's current missions and
 * branded people. moveSelected, affirm and deny then step between the "contacts" and "options"
 * lists, which share the selection, count and scroll fields. affirm finishes by setting the public
 * mode to "quit" for the caller to read. update feeds the timer that rate-limits moveSelected, and
 * Draw renders a scrolling seven-row window of whichever list is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Hypno
{
    public class Cellphone

    {
        private Vector2 position;
        private float width, height;

        private string headerFont;
        private string regFont;
        /// <summary>
        /// Index into the active list, which is contacts in "contacts" mode and options in
        /// "options" mode.
        /// </summary>
        private int selected;
        private int numSelectables;
        public bool Visible;
        /// <summary>
        /// Milliseconds since the last cursor move, accumulated by update; moveSelected acts only
        /// once this passes 300.
        /// </summary>
        private float menuTimer;
        private List<string> contacts = new List<string>();

        /// <summary>
        /// Contacts at indices below this come from missions, later ones are branded people, and
        /// the last entry is "All Branded".
        /// </summary>
        private int numMissionContacts = 0;
        private List<string> options = new List<string>();
        /// <summary>
        /// Inclusive bounds of the visible rows; Draw keeps end at start + 6, so at most seven rows
        /// show.
        /// </summary>
        private int start, end;
        public string mode;
        /// <summary>
        /// Index into contacts remembered by affirm, because selected is reset to index the options
        /// list.
        /// </summary>
        private int selectedContact;

        public Cellphone()
        {
            width = 300;
            height = 430;
            // Places the panel with its left edge a third of its width (100 px) left of the
            // three-quarter mark, and centres it vertically.
            position = new Vector2(Game1.screenWidth * 3f/4f-width/3, Game1.screenHeight / 2 - height/2);

            headerFont = "Courier New 20 Bold";
            regFont = "Courier New 20";
            
        }
        /// <summary>
        /// Returns to "contacts" mode with the cursor and scroll window at the top, so deny also
        /// goes through here to leave the options list.
        /// </summary>
        private void initialize()
        {
            mode = "contacts";
            contacts.Clear();
            foreach(Mission mission in MissionControl.curMissions)
            {
                if (!contacts.Contains(mission.contact))
                    contacts.Add(mission.contact);
            }
            // Taken before branded people are appended, so this count marks where mission contacts
            // end.
            numMissionContacts = contacts.Count;

            string addContact = "";
            foreach (Person p in MissionControl.brandedList)
            {
                if (p.getIntentions().Contains("wait hold"))
                {
                    addContact = p.getName();
                    // Shortens the name to its first word plus the initial of its second, so
                    // "First Last" becomes "First L."; the name needs at least two space-separated
                    // words with a non-empty second.
                    addContact = addContact.Split(' ')[0] + " " + addContact.Split(' ')[1].Substring(0,1) + ".";
                    if (!contacts.Contains(addContact))
                        contacts.Add(addContact);
                }
            }

            // Appended last, after the duplicate checks, so it always sits at the bottom of the
            // list.
            contacts.Add("All Branded");
            numSelectables = contacts.Count;
            selected = 0;
            start = 0;
            end = 6;
        }

        public bool toggle()
        {
            if (Visible)
            {
                Visible = false;
                return false;
            }
            else
            {
                Visible = true;
                initialize();
                return true;
            }
        }

        /// <summary>
        /// A positive y moves down the list and a negative y moves up, and both wrap around the
        /// ends. A move resets the timer, so holding a direction steps at most once every 300 ms.
        /// </summary>
        public void moveSelected(float y)
        {
            if (menuTimer > 300)
            {
                if (y > 0)
                {
                    if (selected <= numSelectables - 1)
                    selected++;
                    if (selected >= numSelectables)
                        selected = 0;
                }
                if (y < 0)
                {
                    if (selected >= 0)
                    selected--;
                    if (selected < 0)
                        selected = numSelectables - 1;
                }
                
                menuTimer = 0;
            }
        }

        public void affirm()
        {
            if (mode == "contacts")
            {
                mode = "options";
                options.Clear();
                options.Add("Call");
                // Reset is offered only for mission contacts that have a current mission whose
                // myIndex is not -1.
                if (selected < numMissionContacts && MissionControl.curMissions.Exists(m => m.contact == contacts[selected] && m.myIndex != -1))
                    options.Add("Reset Mission");

                selectedContact = selected;
                numSelectables = options.Count;
                start = 0;
                end = 6;
                selected = 0;
            }
            else if (mode == "options")
            {
                if (options[selected] == "Call")
                {
                    // Mission contacts only record the call; branded entries release holds
                    // instead.
                    if (selectedContact < numMissionContacts)
                        MissionControl.recordCall(contacts[selectedContact]);
                    else
                    {
                        if (contacts[selectedContact] == "All Branded")
                        {
                            foreach (Person person in MissionControl.brandedList)
                            {
                                person.releaseHold();
                                
                            }
                        }
                        else
                        {
                            // Matches on first name and on the initial of the second word, so
                            // every branded person who shares both is released.
                            foreach (Person person in MissionControl.brandedList)
                            {
                                if (person.getName().Split(' ')[0] == contacts[selectedContact].Split(' ')[0] &&
                                    person.getName().Split(' ')[1].StartsWith(contacts[selectedContact].Split(' ')[1].Substring(0, 1)))
                                {
                                    person.releaseHold();
                                }
                            }
                        }
                    }
                    
                    mode = "quit";
                }
                if (options[selected] == "Reset Mission")
                {
                    // The loop does not stop at a match, so failFlag ends up holding the index of
                    // the last mission with this contact.
                    for (int x = 0; x < MissionControl.curMissions.Count; x++)
                    {
                        if (MissionControl.curMissions[x].contact == contacts[selectedContact])
                        {
                            MissionControl.failFlag = x;
                        }
                    }
                    mode = "quit";
                }
            }
        }
        /// <summary>
        /// Returns true only in "contacts" mode. In "options" it goes back to the rebuilt contact
        /// list, and in any other mode it does nothing and returns false.
        /// </summary>
        public bool deny()
        {

            if (mode == "contacts")
            {
                return true;
            }
            else if (mode == "options")
            {
                initialize();
                return false;
            }
            return false;
        }

        public void update(GameTime gameTime)
        {
            // Growth stops once the timer reaches 1000, which is already past the 300 ms gate.
            if (menuTimer < 1000)
                menuTimer += gameTime.ElapsedGameTime.Milliseconds;
        }

        public void Draw(SpriteBatch spriteBatch, TexList tex, Dictionary<string, SpriteFont> fontList, float scale, Vector2 camera)
        {
            if (Visible)
            {
                // White-tinted panel background; the four black strips after it are the 5 px top,
                // bottom, left and right edges.
                spriteBatch.Draw(tex.getTex("baseTexture"), position, new Rectangle(0, 0, (int)width, (int)height+5), Color.White,
                    0, new Vector2(0, 0), new Vector2(1, 1), SpriteEffects.None, 0);
                spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(position.X, position.Y), new Rectangle(0, 0, (int)width, 5), Color.Black,
                    0, new Vector2(0, 0), new Vector2(1, 1), SpriteEffects.None, 0);
                spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(position.X, position.Y + height + 5), new Rectangle(0, 0, (int)width+5, 5), Color.Black,
                    0, new Vector2(0, 0), new Vector2(1, 1), SpriteEffects.None, 0);
                spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(position.X, position.Y), new Rectangle(0, 0, 5, (int)height+5), Color.Black,
                    0, new Vector2(0, 0), new Vector2(1, 1), SpriteEffects.None, 0);
                spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(position.X + width, position.Y), new Rectangle(0, 0, 5, (int)height+5), Color.Black,
                    0, new Vector2(0, 0), new Vector2(1, 1), SpriteEffects.None, 0);

                spriteBatch.DrawString(fontList[headerFont], "Contacts", new Vector2((int)position.X + 160, (int)position.Y + 10), Color.Black, 0,
                        new Vector2(0, 0), 1, SpriteEffects.None, 0);

                // Divider between the header and the list rows.
                spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(position.X, position.Y + 45), new Rectangle(0,0,
                                (int)width+5, 5), Color.Black, 0, new Vector2(0, 0), new Vector2(1, 1), SpriteEffects.None, 0);

                string display = "";

                // The window shifts by at most one row per frame. If the cursor wraps from 0 to 9
                // while start is 0, start climbs to 3 (end 9) over three frames.
                if (selected > end)
                    start++;
                if (selected < start)
                    start--;
                end = start + 6;

                float startHeight = 75;
                // Scroll arrows appear only when the list has more than seven entries; the lower
                // arrow is the same texture rotated by pi.
                if (numSelectables > 7)
                {
                    if (start > 0)
                        spriteBatch.Draw(tex.getTex("arrow"), new Vector2(position.X + width / 2 - 15, position.Y + 55), new Rectangle(0, 0, 200, 200), Color.White, 0,
                            new Vector2(0, 0), new Vector2(0.1f, 0.1f), SpriteEffects.None, 0);
                    if (end < numSelectables - 1)
                        spriteBatch.Draw(tex.getTex("arrow"), new Vector2(position.X + width / 2 + 15, position.Y + height), new Rectangle(0, 0, 200, 200), Color.White, (float)Math.PI,
                            new Vector2(0, 0), new Vector2(0.1f, 0.1f), SpriteEffects.None, 0);
                    
                }

                for (int x = 0; x < numSelectables; x++)
                {
                    if (x >= start && x <= end)
                    {
                        if (mode == "contacts")
                            display = contacts[x];
                        if (mode == "options")
                            display = options[x];
                        // Rows are 50 px apart starting 75 px below the top. The selected row is
                        // drawn in the bold font twice, gray offset by 2 px and then black on top,
                        // to give it a shadow.
                        if (selected != x)
                            spriteBatch.DrawString(fontList[regFont], display, new Vector2((int)position.X + 15,
                                (int)position.Y + startHeight + (50) * (x - start)), Color.Black, 0,
                            new Vector2(0, 0), 1, SpriteEffects.None, 0);
                        else
                        {
                            spriteBatch.DrawString(fontList[headerFont], display, new Vector2((int)position.X + 15 + 2,
                                (int)position.Y + startHeight + 2 + (50) * (x - start)), Color.Gray, 0,
                            new Vector2(0, 0), 1, SpriteEffects.None, 0);

                            spriteBatch.DrawString(fontList[headerFont], display, new Vector2((int)position.X + 15,
                                (int)position.Y + startHeight + (50) * (x - start)), Color.Black, 0,
                            new Vector2(0, 0), 1, SpriteEffects.None, 0);
                        }
                    }

                }
            }
        }
    }
}
