/*
 * Resolves light-channel names against the LightChannelTypes_t enum: one method maps a name to a
 * member, and two overloads read a trailing integer from a member's Description attribute.
 * Matching compares exactly, case-sensitively, against Enum.GetNames, and each method falls back
 * to G_DEFAULT or 0 when nothing matches, logging any exception through ReportBugControl instead
 * of rethrowing.
 */
using GrowLight_SW_Multi.Utils.Report;
using System;
using System.ComponentModel;
using System.Linq;

namespace GrowLight_SW_Multi.Groups.Config
{
    public static class GroupType
    {
        public static LightChannelTypes_t GetGroupType(String lightType)
        {
            try
            {
                // Stays G_DEFAULT when lightType is null or matches no member name, so callers
                // cannot tell an unknown name from an explicit G_DEFAULT.
                var groupType = LightChannelTypes_t.G_DEFAULT;
                foreach (var name in Enum.GetNames(typeof(LightChannelTypes_t)))
                {
                    if (name == lightType)
                    {
                        // The name is already a valid member name, so this parse cannot fail for a
                        // matching name.
                        groupType = (LightChannelTypes_t)Enum.Parse(typeof(LightChannelTypes_t), name);
                        break;
                    }
                }
                return groupType;
            }
            catch (Exception ex)
            {
                // Logs only the message with the current time and swallows the exception.
                ReportBugControl.WriteBug(new Error { Time = DateTime.Now, Ex = ex.Message });
                return LightChannelTypes_t.G_DEFAULT;
            }
        }

        public static int GetGroupValues(String lightType)
        {
            try
            {
                int groupValue = 0;
                Type type = typeof(LightChannelTypes_t);
                foreach (var name in Enum.GetNames(typeof(LightChannelTypes_t)))
                {

                    if (name == lightType)
                    {
                        var memInfo = type.GetField(name);
                        // A member without a DescriptionAttribute makes the cast yield null, so
                        // reading Description throws and the catch returns 0.
                        var description = ((DescriptionAttribute)Attribute.GetCustomAttribute(memInfo, typeof(DescriptionAttribute))).Description;
                        // Takes the text after the last underscore: for a description like "A_5"
                        // that is "5", and with no underscore the whole description is parsed.
                        var des = description.Split('_').ToList().Last();
                        int dResult = 0;

                        // Non-numeric text yields 0, which looks the same to callers as no match.
                        if (!Int32.TryParse(des, out dResult))
                            dResult = 0;

                        groupValue = dResult;
                        break;
                    }
                }
                return groupValue;

            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Error { Time = DateTime.Now, Ex = ex.Message });
                return 0;
            }
        }

        public static int GetGroupValues(LightChannelTypes_t lightType)
        {
            try
            {

                int groupValue = 0;
                Type type = typeof(LightChannelTypes_t);
                foreach (var name in Enum.GetNames(typeof(LightChannelTypes_t)))
                {

                    // A value with no named member prints as its number, matches no name and so
                    // returns 0.
                    if (name == lightType.ToString())
                    {
                        var memInfo = type.GetField(name);
                        var description = ((DescriptionAttribute)Attribute.GetCustomAttribute(memInfo, typeof(DescriptionAttribute))).Description;
                        var des = description.Split('_').ToList().Last();

                        int dResult = 0;

                        if (!Int32.TryParse(des, out dResult))
                            dResult = 0;

                        groupValue = dResult;

                        break;
                    }
                }
                return groupValue;

            }
            catch (Exception ex)
            {
                // Same fallback as the string overload: the message is logged and 0 is returned.
                ReportBugControl.WriteBug(new Error { Time = DateTime.Now, Ex = ex.Message });
                return 0;
            }
        }
    }
}
