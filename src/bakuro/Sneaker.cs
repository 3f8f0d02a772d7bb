/*
 * Flashes each remaining cell in turn as a wildcard effect. Start plays a sound, shuffles the
 * remaining cells and pushes them onto a stack. Update pops one every 0.25 seconds and passes it
 * to the game's flash handler. When the stack is empty, Update schedules finish 0.15 seconds
 * later, which plays a closing sound and reports the wildcard finished to the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace norletia.unity.bakuro
{
    // FLASH ALL REMAINING CELLS ONE AFTER ANOTHER
    public class Sneaker : Wildcard
    {
        private float tick;
        private Stack<Cell> flash = new Stack<Cell>();

        public Sneaker()
        {
        }

        private void _spawnFX(Vector3 position1, Vector3 position2)
        {
            VFX.instance.spawnAT(VFX.instance.blue, position1);
            VFX.instance.spawnAT(VFX.instance.blue, position2);
        }

        private void _Start()
        {
            SFX.instance.playSFX(SFX.Sounds.SCALES);

            // collect cells
            List<Cell> cells = Game.instance.queryRemainingCells();
            // With a null cell list the stack stays empty, and because tick is 0 the first Update
            // goes straight to scheduling finish.
            if (cells != null)
            {
                cells.shuffle();
                foreach (Cell c in cells)
                {
                    flash.Push(c);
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

            if (flash.Count > 0)
            {
                Cell c = flash.Pop();
                Game.instance.onFlash(c);
                tick = Time.time + 0.25f;
            }
            else
            {
                Invoke("finish", 0.15f);
                // Pushes the next step 999 seconds ahead so later frames do not schedule finish
                // again while the invoke is pending.
                tick = Time.time + 999;
            }
        }

        private void finish()
        {
            SFX.instance.playSFX(SFX.Sounds.HARP);
            Game.instance.onWildcardFinished(this);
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
    }
}
