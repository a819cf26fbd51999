/*
 * Reports whether any light in the list is a group; a null or empty list gives false.
 */
using GrowLight_SW_Multi.Lights.Light_Data;
using System.Collections.Generic;

namespace GrowLight_SW_Multi.Utils
{
    public static class TestGroup
    {

        public static bool IsGrouped(List<MasterLight> control)
        {
            bool isgrouped = false;

            if (control == null)
            {
                return false;
            }

            foreach (MasterLight item in control)
            {
                if (item.isGroup)
                {
                    isgrouped = true;
                    break;
                }
            }

            return isgrouped;
        }
    }
}
