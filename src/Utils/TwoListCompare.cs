/*
 * Checks whether two sequences hold the same items with the same counts in any order. It counts
 * each item of the first sequence and subtracts for each item of the second.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrowLight_SW_Multi.Utils
{
    public static class TwoListCompare
    {
        public static bool ScrambledEquals<T>(IEnumerable<T> list1, IEnumerable<T> list2)
        {
            var cnt = new Dictionary<T, int>();
            foreach (T s in list1)
            {
                if (cnt.ContainsKey(s))
                {
                    cnt[s]++;
                }
                else
                {
                    cnt.Add(s, 1);
                }
            }
            foreach (T s in list2)
            {
                if (cnt.ContainsKey(s))
                {
                    cnt[s]--;
                }
                else
                {
                    // An item absent from the first sequence ends the check at once.
                    return false;
                }
            }
            // Any leftover count means a mismatch: [a,a,b] against [a,b,b] leaves a at 1 and b at
            // -1.
            return cnt.Values.All(c => c == 0);
        }
    }
}
