using System;
using UnityEngine;

namespace Assets.Scripts.Common
{
    public static class Utility
    {
        /// <summary>
        /// Draws from 0 to 99 and reduces it modulo mod; mod 0 throws DivideByZeroException. For
        /// example, mod 3 gives 0 for 34 of the 100 draws and 1 or 2 for 33 each.
        /// </summary>
        public static int GetRandom(int mod)
        {
            int rand = UnityEngine.Random.Range(0, 100);
            int num = rand % mod;

            return num;
        }

        public static int GetRandom(int mod, int previus)
        {
            int counter = 0;

            int num = 0;

            // Redraws while the result equals previus, at most 20 times. After the twentieth draw
            // the value is returned even if it repeats.
            do
            {
                int rand = UnityEngine.Random.Range(0, 100);
                num = rand % mod;
                counter = counter + 1;

            } while (num == previus && counter < 20);

            return num;
        }
    }
}
