/*
 * Marks matching cell pairs with wildcard sprites and maps a marked match back to its wildcard,
 * reached through the static instance. Start gathers the six wildcard references into a list in a
 * fixed order, and pick and getWildcard rely on that list. pick dispatches on pickMode; each mode
 * takes a cell and its first match found with MatchMaker, then sets both icons to one wildcard's
 * sprite. RANDOM mode can also put a padlock decoration on a cell and raise setpadlock; decoration
 * checks that flag before firing the padlock event, and unlockAll clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace norletia.unity.bakuro
{
    ///<summary>
    /// THIS CLASS HANDLES RANDOM + FOREIGN CELL APPEARANCE </summary>
    public class Wildcards : MonoBehaviour
    {
        public enum PICKMODE
        {
            RANDOM,     // MULTIPLE IN PLAY
            SINGULAR,   // ONE IN PLAY           
            DEBUGALL    // MULTIPLE IN PLAY FOR TEST 
        }

        /// <summary>
        /// Set in the constructor, so it refers to the most recently constructed instance.
        /// </summary>
        public static Wildcards instance;

        /// <summary>
        /// Start gathers these six references into the list in this order; keys and gravity are
        /// also compared against directly.
        /// </summary>
        public Wildcard demon;
        public Wildcard joker;
        public Wildcard keys;
        public Wildcard popcorn;
        public Wildcard sneaker;
        public Wildcard gravity;

        public Sprite padlock;
        public PICKMODE pickMode = PICKMODE.RANDOM;
        readonly List<Wildcard> wildcards = new List<Wildcard>();
        /// <summary>
        /// Raised by pickRandom when keys takes a turn, and cleared at the start of each pickRandom
        /// and by unlockAll; while it is set, decoration fires the padlock event.
        /// </summary>
        private bool setpadlock = false;

        public Wildcards()
        {
            instance = this;
        }

        private void Start()
        {
            _Start();
        }

        public bool isKey(Cell cell)
        {
            return _isKey(cell);
        }

        public void pick(List<Cell> cells)
        {
            _pick(cells);
        }

        public void decoration(Cell cell)
        {
            _decoration(cell);
        }

        public Wildcard getWildcard(Match match)
        {
            return _getWildcard(match);
        }

        public void unlockAll()
        {
            setpadlock = false;
        }

        private void _Start()
        {
            // collect all wildcards
            wildcards.Clear();

            // Order matters: pickDebugAll hands out sprites in list order, and pickSingular draws
            // an index into this list.
            wildcards.Add(demon);
            wildcards.Add(joker);
            wildcards.Add(keys);
            wildcards.Add(popcorn);
            wildcards.Add(sneaker);
            wildcards.Add(gravity);
        }

        private bool _isKey(Cell cell)
        {
            bool iskey = false;

            if (cell != null && keys != null)
            {
                // A cell counts as a key when its icon's current sprite equals the keys wildcard's
                // sprite; the result is false when either the cell or keys is null.
                Sprite test = (cell.icon.renderer as SpriteRenderer).sprite;
                iskey = (test == keys.sprite);
            }

            return iskey;
        }

        private void _pick(List<Cell> cells)
        {
            switch (pickMode)
            {
                case PICKMODE.RANDOM:
                    {
                        pickRandom(cells);
                        break;
                    }
                // A switch selects by value, so although default is written before DEBUGALL, only
                // SINGULAR or any other unlisted value reaches pickSingular.
                default:
                    {
                        pickSingular(cells);
                        break;
                    }
                case PICKMODE.DEBUGALL:
                    {
                        pickDebugAll(cells);
                        break;
                    }
            }
        }

        /// <summary>
        /// Tries every wildcard once, in list order, until no cell is left. Each one consumes its
        /// turn even when no pair is found.
        /// </summary>
        private void pickDebugAll(List<Cell> cells)
        {
            if (cells == null) return;
            // Works on copies, so the caller's cell list and the wildcard list are left unchanged.
            List<Cell> cddup = new List<Cell>();
            List<Wildcard> wlddup = new List<Wildcard>();
            
            // duplicate
            cddup.AddRange(cells);
            wlddup.AddRange(wildcards);
            
            // iterate over all wildcards
            while(wlddup.Count > 0 && cddup.Count > 0)
            {
                // ran is 1..(10n-1) and the modulo maps it to 0..n-1; with n = 3, ran 7 gives
                // index 1. The loop ends once the list is empty.
                int ran = UnityEngine.Random.Range(1, cddup.Count * 10);
                int idx = ran % cddup.Count;
                Cell myself = cddup[idx];
                Cell matching = null;

                // Takes the first other cell that matches; Equals skips the chosen cell itself.
                foreach (Cell other in cddup)
                {
                    if (other.Equals(myself))
                    {
                        continue;
                    }
                    if (MatchMaker.isMatch(myself, other))
                    {
                        matching = other;
                        break;
                    }
                }

                // ok set
                if (myself != null && matching != null)
                {
                    // Both cells leave the copy so neither can receive a second wildcard sprite.
                    cddup.Remove(myself);
                    cddup.Remove(matching);
                    // apply
                    Sprite sprite = wlddup[0].sprite;
                    (myself.icon.renderer as SpriteRenderer).sprite = sprite;
                    (matching.icon.renderer as SpriteRenderer).sprite = sprite;
                }

                wlddup.RemoveAt(0);
            }

        }


        private void pickRandom(List<Cell> cells)
        {
            if (cells == null) return;
            List<Cell> cddup = new List<Cell>();
            List<Wildcard> wlddup = new List<Wildcard>();

            // duplicate
            cddup.AddRange(cells);

            // iterate over all wildcards
            foreach (Wildcard wld in wildcards)
            {
                // special case for falling tiles
                if (Level.instance.fallingTiles && wld == gravity)
                {
                    continue;
                }

                // flip coin
                int ran = UnityEngine.Random.Range(1, 24);

                // Range(1, 24) yields 1..23, and only 4, 8, 12, 16 and 20 pass, so each wildcard
                // is chosen independently with a chance of 5 in 23.
                if (ran % 4 == 0)
                {
                    wlddup.Add(wld);
                }
            }

            // Cleared before the loop so the flag reflects only this pick.
            setpadlock = false;

            // get until done, or until no cell is left for a pair
            while (wlddup.Count > 0 && cddup.Count > 0)
            {
                // The index is chosen the same way as in pickDebugAll, and the wildcards are
                // applied in the order they were chosen.
                int ran = UnityEngine.Random.Range(1, cddup.Count * 10);
                int idx = ran % cddup.Count;
                Cell myself = cddup[idx];
                Cell matching = null;

                foreach (Cell other in cddup)
                {
                    if (other.Equals(myself))
                    {
                        continue;
                    }
                    if (MatchMaker.isMatch(myself, other))
                    {
                        matching = other;
                        break;
                    }
                }

                // ok set
                if (myself != null && matching != null)
                {
                    cddup.Remove(myself);
                    cddup.Remove(matching);
                    // apply
                    Sprite sprite = wlddup[0].sprite;
                    (myself.icon.renderer as SpriteRenderer).sprite = sprite;
                    (matching.icon.renderer as SpriteRenderer).sprite = sprite;
                }

                // Set whenever keys gets its turn, even when no pair was found for it.
                if (wlddup[0] == keys)
                {
                    setpadlock = true;
                }

                wlddup.RemoveAt(0);
            }

            if (setpadlock)
            {
                // setpadlock is only raised inside the loop, which needs at least one cell, so
                // cells is not empty here. The padlock goes on a random cell of the full original
                // list, which may be a cell that just received a wildcard sprite; with 4 cells,
                // ran 13 gives index 1.
                int ran = UnityEngine.Random.Range(1, cells.Count * 10);
                int idx = ran % cells.Count;
                Cell pdlk = cells[idx];
                pdlk.setDecorated(padlock);
            }
        }

        private void pickSingular(List<Cell> cells)
        {
            if (cells == null) return;
            // random
            int ran = UnityEngine.Random.Range(1, cells.Count);

            // pick one random from the matching pair now match
            int idx1 = ran - 1;
            Cell myself = cells[idx1];
            Cell other = null;
            

            // Skips the chosen cell by position rather than by Equals, and takes the first
            // matching cell as the partner.
            for (int n = 0; n < cells.Count; n++)
            {
                if(n == idx1)
                {
                    continue;
                }

                Cell cell = cells[n];
                if (MatchMaker.isMatch(myself, cell))
                {
                    other = cell;
                    break;
                }
            }
            
            // ok set
            if (myself != null && other != null)
            {
                // One wildcard is drawn for the whole pair: with 6 wildcards Range gives 1..59,
                // and 59 % 6 maps to index 5.
                int ran1 = UnityEngine.Random.Range(1, wildcards.Count * 10);
                int idx = ran1 % wildcards.Count;
                Sprite sprite = wildcards[idx].sprite;
                (myself.icon.renderer as SpriteRenderer).sprite = sprite;
                (other.icon.renderer as SpriteRenderer).sprite = sprite;
            }
        }

        private void _decoration(Cell cell)
        {
            // The event fires only for a padlock decoration while setpadlock is set, so after
            // unlockAll a padlock does nothing.
            if (cell.isDecorated())
            {
                Sprite sprite = cell.getDecoration();
                if (setpadlock && sprite == padlock)
                {
                    /* fire event */
                    EventBus.instance.fireOnEventPadlock(cell);
                }
            }
        }

        private Wildcard _getWildcard(Match match)
        {
            // Stays null when cell1 has no sprite, when no wildcard sprite matches, or when an
            // exception is caught.
            Wildcard error = null;

            try
            {
                // Only the first cell's sprite is examined; pick gives both cells of a pair the
                // same sprite.
                Sprite testsprite = (match.cell1.icon.renderer as SpriteRenderer).sprite;
                if (testsprite != null)
                {
                    foreach (Wildcard wildcard in wildcards)
                    {
                        if (wildcard == null)
                        {
                            Debug.Log("WARNING: WILDCARD NULL");
                            continue;
                        }
                        if (wildcard.sprite == null)
                        {
                            Debug.Log("WARNING: WILDCARD.SPTIRE NULL");
                            continue;
                        }
                        // Compares instance IDs, so only the very same sprite object counts as a
                        // match.
                        if (wildcard.sprite.GetInstanceID() == testsprite.GetInstanceID())
                        {
                            error = wildcard;
                            break;
                        }
                    }
                }
            }
            catch(Exception exc)
            {
                // Any exception, such as one from a null match, is logged and the method returns
                // null.
                Debug.Log(exc);
            }

            return error;
        }
    }
}
