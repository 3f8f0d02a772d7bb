using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace norletia.unity.bakuro
{
    /* THIS WILL BE APPLIED TO MATCHING TILES IT'S LIKE A WILDCARD MATCH
     * BUT INSTEAD OF ONE MATCH AT A TIME IT WILL DO A NUMBER OF RANDOM SUITABLE MATCHES */
    public class Popcorn : Wildcard
    {
        /// <summary>
        /// Tile currently being handled; nothing in this class reads or writes it.
        /// </summary>
        private Cell currentcell;
        private float tick;
        /// <summary>
        /// Holds the tiles still to pop, pushed two at a time as matching pairs.
        /// </summary>
        private readonly Stack<Cell> stack = new Stack<Cell>();

        public Popcorn()
        {
        }

        private void _spawnFX(Vector3 position1, Vector3 position2)
        {
            VFX.instance.spawnAT(VFX.instance.blue, position1);
            VFX.instance.spawnAT(VFX.instance.blue, position2);
        }

        /// <summary>
        /// Builds the pop stack once from the remaining tiles; needs at least two of them.
        /// </summary>
        private void _Start()
        {
            stack.Clear();

            // collect cells
            List<Cell> cells = Game.instance.queryRemainingCells();

            // check if there are cells and we can do this
            if (cells != null && cells.Count >= 2)
            {
                // create random selection
                List<Cell> popCells = new List<Cell>();

                foreach (Cell cell in cells)
                {
                    // Range excludes the upper bound, so ran is 1..31; 7 of those (4, 8 ... 28)
                    // pass, about 23% per tile.
                    int ran = UnityEngine.Random.Range(1, 32);

                    // flip coin
                    if (ran % 4 == 0)
                    {
                        popCells.Add(cell);
                    }
                }

                // if none just take one
                if (popCells.Count == 0)
                {
                    // Keeps at least one candidate so the effect still tries one pair.
                    popCells.Add(cells[0]);
                }

                // find matches
                foreach (Cell popThis in popCells)
                {
                    // A tile already pushed, as another selected tile's match, is not pushed again.
                    if (stack.Contains(popThis))
                    {
                        continue;
                    }

                    foreach (Cell testFor in cells)
                    {
                        
                        if (testFor.Equals(popThis) || stack.Contains(testFor))
                        {
                            continue;
                        }

                        if (MatchMaker.isMatch(popThis, testFor))
                        {
                            // Only the first match not yet pushed is pushed for each selected
                            // tile, together with that tile.
                            stack.Push(popThis);
                            stack.Push(testFor);
                            break;
                        }
                    }
                }

                // An odd count clears everything so no tile pops without its partner.
                if (stack.Count % 2 != 0)
                {
                    UnityEngine.Debug.Log("WARNING: POPCORN STACK ODD ?");
                    stack.Clear();
                }
            }

            // initiate this
            tick = 0;
        }

        private void _Update()
        {
            if (Time.time < tick)
            {
                return;
            }

            if (stack.Count > 0)
            {
                // Half of the ticks skip popping, but the 0.25 s delay below still restarts, so
                // pops come at uneven times.
                if (pop())
                {
                    SFX.instance.playSFX(SFX.Sounds.POP);

                    Cell popthis = stack.Pop();
                    spawn(popthis);

                    List<Cell> list = new List<Cell>();
                    list.Add(popthis);
                    // onAutoExpose takes a list, so each popped tile is wrapped on its own.
                    Game.instance.onAutoExpose(list);
                }

                tick = Time.time + 0.25f;
            }
            else
            {
                // Pushes the next tick far ahead so this branch does not Invoke finish again every
                // frame while the 0.15 s delay runs.
                tick = Time.time + 999;
                // Invoke looks up finish by name; renaming that method breaks this call without a
                // compile error.
                Invoke("finish", 0.15f);
            }
        }

        private bool pop()
        {
            bool pop = false;

            // ran is 1..24, and 12 of those are even: exactly a 50% chance.
            int ran = UnityEngine.Random.Range(1, 25);
            if(ran % 2 == 0)
            {
                pop = true;
            }

            return pop;
        }


        private void Start()
        {
            _Start();
        }

        private void Update()
        {
            _Update();
        }

        public override void spawnFX(Vector3 position1, Vector3 position2)
        {
            _spawnFX(position1, position2);
        }

        private void spawn(Cell cell)
        {
            Vector3 position = cell.transform.position;
            position.z = -0.25f;    // forward
            VFX.instance.spawnAT(VFX.instance.popcorn, position);
        }

        /// <summary>
        /// Ends the effect; Game is told through onWildcardFinished.
        /// </summary>
        private void finish()
        {
            SFX.instance.playSFX(SFX.Sounds.BURP);
            Game.instance.onWildcardFinished(this);
        }
    }
}
