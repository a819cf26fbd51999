/*
 * Loads group files from disk and checks new groups and lights against the groups already open.
 * LoadGroup and LoadGroups follow the same path. The file must exist, and the user is asked before
 * reloading a path that an open MasterLight already carries. The suffix must match the group
 * suffix, and only then is the XML text deserialized. CheckGroupName makes a group's name unique
 * within the open list. CheckGroup looks for a light that already sits in an open group and, after
 * a Yes/No prompt for each match, removes it there. Errors end in a null, empty-string or false
 * result rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommunicationLibrary.Communication.MultiDeviceControl;
using GrowLight_SW_Multi.Lights.Light_Data;
using GrowLight_SW_Multi.Utils;
using GrowLight_SW_Multi.Constants_Data;
using GrowLight_SW_Multi.Groups.Config;

namespace GrowLight_SW_Multi.Group_Settings.Group_Control_Setting
{
    public static class Group_Control_Setting
    {
        /// <summary>
        /// Returns the deserialized device list, or null when the file is missing, the user
        /// declines the reload, deserialization yields null or any step throws. A file whose suffix
        /// does not match, or an empty file, gives an empty list rather than null.
        /// </summary>
        public static List<MControlDeviceBase> LoadGroup(List<MasterLight> GroupControl, string filePath)
        {
            if (System.IO.File.Exists(filePath))
            {
                try
                {
                    // An exception inside the check also returns true, so a failed check still
                    // leads to the reload prompt.
                    if (CheckGroupsFileName(GroupControl, filePath) == true)
                    {
                        var windowResult = System.Windows.MessageBox.Show("Group with same file is already loaded, do you want reload?",
                            "Reload groups", System.Windows.MessageBoxButton.YesNo);
                        if (windowResult == System.Windows.MessageBoxResult.No)
                        {
                            return null;
                        }
                    }
                    var suffix = Strings.Init_Suffix;

                    // The suffix runs from the last separator to the end of the path. When the
                    // separator is missing or its index is below Has_Suffix, the initial suffix
                    // stays and the file text is never read.
                    int last_dot_index = filePath.LastIndexOf(Strings.Suffix_Spliter);
                    if (last_dot_index >= Int_Numbers.Has_Suffix)
                    {
                        suffix = filePath.Substring(last_dot_index, filePath.Length - last_dot_index);
                    }
                    //gather groupname from path
                    string fileName = filePath.Split('\\').Last().Split('.').First();

                    List<MControlDeviceBase> loadedGroup = new List<MControlDeviceBase>();
                    if (suffix == Enum_String_File_Suffix.Group_Suffix)
                    {
                        string text = System.IO.File.ReadAllText(filePath);
                        if (text != string.Empty)
                        {
                            loadedGroup = XML_WriterReader<List<MControlDeviceBase>>.FromXml(text);
                        }
                    }

                    if (loadedGroup != null)
                    {
                        return loadedGroup;
                    }
                    return null;

                }
                catch (Exception e)
                {
                    System.Windows.MessageBox.Show(e.ToString());
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Follows the same flow as LoadGroup but yields a GroupConfig and accepts two file
        /// layouts. Its failures return null without showing a message.
        /// </summary>
        public static GroupConfig LoadGroups(List<MasterLight> GroupControl, string filePath)
        {
            if (System.IO.File.Exists(filePath))
            {
                try
                {
                    if (CheckGroupsFileName(GroupControl, filePath) == true)
                    {
                        var windowResult = System.Windows.MessageBox.Show("Group with same file is already loaded, do you want reload?",
                            "Reload groups", System.Windows.MessageBoxButton.YesNo);
                        if (windowResult == System.Windows.MessageBoxResult.No)
                        {
                            return null;
                        }
                    }
                    var suffix = Strings.Init_Suffix;

                    int last_dot_index = filePath.LastIndexOf(Strings.Suffix_Spliter);
                    if (last_dot_index >= Int_Numbers.Has_Suffix)
                    {
                        suffix = filePath.Substring(last_dot_index, filePath.Length - last_dot_index);
                    }
                    //gather groupname from path
                    string fileName = filePath.Split('\\').Last().Split('.').First();

                    GroupConfig loadedGroup = new GroupConfig();
                    if (suffix == Enum_String_File_Suffix.Group_Suffix)
                    {
                        string text = System.IO.File.ReadAllText(filePath);
                        if (text != string.Empty)
                        {
                            // Text holding a full GroupConfig parses here. When that throws, the
                            // same text is parsed as a bare device list and wrapped in a config of
                            // type G_DEFAULT. If that second parse also throws, the outer catch
                            // returns null.
                            try
                            {
                                loadedGroup = XML_WriterReader<GroupConfig>.FromXml(text);
                            }
                            catch
                            {
                                var lightList = XML_WriterReader<List<MControlDeviceBase>>.FromXml(text);
                                loadedGroup = new GroupConfig
                                {
                                    GroupConfigType = LightChannelTypes_t.G_DEFAULT,
                                    GroupLights = lightList
                                };
                            }
                        }
                    }

                    // A config whose GroupLights is still null counts as a failed load.
                    if (loadedGroup.GroupLights != null)
                    {
                        return loadedGroup;
                    }
                    return null;

                }
                catch (Exception e)
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Compares each open group's FilePath to the path as an exact string. A null list simply
        /// yields no match.
        /// </summary>
        private static bool CheckGroupsFileName(List<MasterLight> GroupControl, string filePath)
        {
            bool FileFound = false;
            try
            {
                if (GroupControl == null)
                {
                    GroupControl = new List<MasterLight>();
                }
                foreach (var oneGroup in GroupControl)
                {
                    if (oneGroup.FilePath == filePath)
                    {
                        FileFound = true;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // An exception is reported as a match, so the caller falls back to asking the
                // user.
                System.Windows.MessageBox.Show(e.ToString());
                FileFound = true;
            }
            return FileFound;
        }

        /// <summary>
        /// Appends "_0", "_1" and so on to the original name until no open group has it. For
        /// example, with "Tent" and "Tent_0" open, "Tent" becomes "Tent_1". The new name is written
        /// into group.Name as well as returned. Any exception, such as a null list, gives an empty
        /// string.
        /// </summary>
        public static string CheckGroupName(List<MasterLight> GroupControl, MasterLight group)
        {
            try
            {
                int i = 0;
                string NameBase = group.Name;
                string Spliter = "_";
                while (GroupControl.Any(item => item.Name == group.Name))
                {
                    group.Name = NameBase + Spliter + i.ToString();
                    i++;
                }
                return group.Name;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Walks every light of every open group and prompts for each one whose Identificator
        /// equals fileLight's. A Yes queues that group and the light's index for removal. Removal
        /// waits until after the loops, because a List cannot be changed while foreach is
        /// enumerating it.
        /// </summary>
        public static bool CheckGroup(MControlDeviceBase fileLight, List<MasterLight> GroupControl, string fileName, string filePath)
        {
            try
            {
                bool isFound = false;
                bool Quit = false;
                if (GroupControl == null)
                {
                    GroupControl = new List<MasterLight>();
                }
                List<MasterLight> removeGroups = new List<MasterLight>();
                List<int> removeLightIndex = new List<int>();
                foreach (var oneGroup in GroupControl)
                {
                    foreach (var oneLight in oneGroup.SlaveLights)
                    {
                        if (oneLight.Identificator == fileLight.Identificator)
                        {
                            isFound = true;
                            Quit = false;
                            if (System.Windows.MessageBox.Show("Light " + fileLight.Name + fileLight.Identificator +
                                    " inside group file " + fileName + " is already in group file" + oneGroup.Name,
                                    "Remove light from groups", System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                            {
                                Quit = Booleans.Not_Continue_Save_To_Master;
                                removeGroups.Add(oneGroup);
                                // IndexOf gives the position of the first entry equal to the
                                // visited light.
                                removeLightIndex.Add(oneGroup.SlaveLights.IndexOf(oneLight));
                            }
                            else
                            {
                                Quit = Booleans.Continue_Save_To_Master;
                            }
                        }
                    }
                }
                for (var i = 0; i < removeGroups.Count; i++)
                {
                    // Indexes GroupControl by GroupNumber, so it must match the group's list position;
                    // the light goes by its place in its group.
                    if (GroupControl[removeGroups[i].GroupNumber].SlaveLights != null && GroupControl[removeGroups[i].GroupNumber].SlaveLights.Count > removeLightIndex[i])
                    {
                        GroupControl[removeGroups[i].GroupNumber].SlaveLights.RemoveAt(removeLightIndex[i]);
                    }
                }
                // Returns true when no match was found or when Quit ends true. Quit is reset at
                // each match, so with several matches only the last prompt's answer decides the
                // result.
                if (isFound == false || Quit == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                // Any exception shows its text and returns false.
                System.Windows.MessageBox.Show(e.ToString());
                return false;
            }
        }
    }
}
