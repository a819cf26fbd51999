/*
 * Moves group settings between live MasterLight groups, a GroupLastSetting_Config stored as XML,
 * and binary light files. The Create...ConfigFile methods walk the isGroup entries of a group
 * list, copy each group's manual outputs as strings and read its schedules back through
 * GetGroupAutomaticData; CreateLastSettingConfigFile and CreateModifyGroupControlConfigFile
 * combine that with an older config. SafeGroupSettings writes the XML to
 * Settings.Default.ConfigFile and to the config file, and LoadGroupSettings reads it back,
 * preferring the setting. CreateGroupAutomaticFile turns a saved group's schedules into one binary
 * file per schedule. Caught failures are logged through ReportBugControl or shown in a message box
 * and become an empty result, null, or no action.
 */
using CommunicationLibrary.Communication.APIextensions.FSIO_Client.FSIOitems;
using CommunicationLibrary.Communication.PacketLayer.Commands.CommandSet.LightSource;
using CommunicationLibrary.Communication.Utils;
using GrowLight_SW_Multi.Constants_Data;
using GrowLight_SW_Multi.Lights.File_Data.TreeView_Data;
using GrowLight_SW_Multi.Lights.Files.Config_File;
using GrowLight_SW_Multi.Lights.Files.GroupLastSetting_File;
using GrowLight_SW_Multi.Lights.ListAutomation_Data;
using GrowLight_SW_Multi.Lights.Light_Data;
using GrowLight_SW_Multi.Properties;
using GrowLight_SW_Multi.Utils;
using GrowLight_SW_Multi.Utils.Files;
using GrowLight_SW_Multi.Utils.Report;
using System;
using System.Collections.Generic;
using System.Windows;
using GrowLight_SW_Multi.Utils.enums;

namespace GrowLight_SW_Multi.Groups.File_Control
{
    public static class Group_FileControl
    {
        /// <summary>
        /// Builds one manual-mode group file whose headers and channel values are all zero, wrapped
        /// as a single fileItem with an empty name and a SlaveLight flagged as a group. There is no
        /// catch here, so a failure in ToBinary reaches the caller.
        /// </summary>
        public static Files CreateEmptytestFile()
        {
            file_lcf_v1_t fileStructure = new file_lcf_v1_t();
            List<byte> BinFile = new List<byte>();
            Files files = new Files();
            FSIOfileItem file_info = new FSIOfileItem();
            SlaveLight light = new SlaveLight();
            light.isGroup = true;
            if (light == null)
            {
                return new Files();
            }

            // Create File Flag
            fileStructure.FileVersion = (byte)file_lcf_v1_t.LightFileVersion.First;
            fileStructure.Mode = (byte)file_lcf_v1_t.LightMode.Manual;
            fileStructure.Flag = 1;
            fileStructure.LightGuid = new byte[] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };
            // index starts at 0 and is raised to Master_Index when that is larger. Master_Index is
            // assignable to a byte, so LightIndex always ends up equal to Master_Index; when
            // Master_Index is 0 the test fails and 0 is kept, which is the same value.
            byte index = 0;
            if (index < Constants_Data.Byte_Numbers.Master_Index)
            {
                index = Constants_Data.Byte_Numbers.Master_Index;
            }

            fileStructure.LightIndex = index;
            // Clears all Max_Count_of_List headers and, inside each, the Number_Of_Channels
            // channel slots. ChannelIndex still gets its position j, so the zeroed slots stay
            // numbered 0, 1, 2 and so on. The indexing needs ChannelHeader and ChannelData to hold
            // at least those counts.
            for (int i = 0; i < Int_Numbers.Max_Count_of_List; i++)
            {
                fileStructure.ChannelHeader[i].ItemFlag = 0;
                fileStructure.ChannelHeader[i].TimeStamp = 0;
                fileStructure.ChannelHeader[i].Ramp = 0;
                for (int j = 0; j < Int_Numbers.Number_Of_Channels; j++)
                {
                    fileStructure.ChannelHeader[i].ChannelData[j].ChannelIndex = (byte)j;
                    fileStructure.ChannelHeader[i].ChannelData[j].PWM = 0;
                    fileStructure.ChannelHeader[i].ChannelData[j].DAC = 0;
                }
            }

            //create Bin
            BinFile = Config_file_struct.ToBinary(fileStructure);
            // The item keeps both the bytes from ToBinary and the struct they came from, together
            // with the light flagged as a group.
            files.File.Add(new fileItem()
            {
                FileName = "",
                file = file_info,
                BFileData = BinFile,
                FileData = fileStructure,
                lightData = light,
            });
            return files;
        }

        /// <summary>
        /// Turns a saved GroupSetting into binary light files, one fileItem per entry of
        /// dayFile.AutomaticData and in that order; an empty AutomaticData gives an empty Files.
        /// Any exception discards the items built so far. The inner catch shows the error and
        /// returns an empty Files. The outer catch only logs what escapes the inner one, such as a
        /// failure while constructing the first objects or while showing the message box.
        /// </summary>
        public static Files CreateGroupAutomaticFile(GroupSetting dayFile)
        {
            try
            {
                // Each schedule gets a fresh file struct, so no header carries over from the
                // previous one and every fileItem has its own FileData object.
                file_lcf_v1_t fileStructure = new file_lcf_v1_t();
                List<byte> BinFile = new List<byte>();
                Files files = new Files();
                // This one FSIOfileItem is shared by every fileItem produced below.
                FSIOfileItem file_info = new FSIOfileItem();

                try
                {
                    foreach (var item in dayFile.AutomaticData)
                    {
                        fileStructure = new file_lcf_v1_t();
                        SlaveLight light = new SlaveLight();
                        light.isGroup = true;
                        // The light carries this schedule's steps, and fileItem.lightData is where
                        // GetGroupAutomaticData later reads schedules back from.
                        light.DaySetting_Items.DaySetting_Setting = item.DaySetting_Setting;
                        if (light == null)
                        {
                            return new Files();
                        }

                        // Create File Flag
                        fileStructure.FileVersion = (byte)file_lcf_v1_t.LightFileVersion.First;
                        // Any mode other than LightMode.Automatic is written as Manual.
                        if (dayFile.Mode == LightMode.Automatic)
                        {
                            fileStructure.Mode = (byte)file_lcf_v1_t.LightMode.Automatic;
                        }
                        else
                        {
                            fileStructure.Mode = (byte)file_lcf_v1_t.LightMode.Manual;
                        }

                        fileStructure.Flag = 1;
                        // Master_Index fits a byte, so it is at most 255 and this test never
                        // passes. Every schedule file therefore gets LightIndex 255.
                        byte index = 255;
                        if (index < Constants_Data.Byte_Numbers.Master_Index)
                        {
                            index = Constants_Data.Byte_Numbers.Master_Index;
                        }

                        fileStructure.LightIndex = index;
                        // Step i of the schedule fills header i, and headers past the step count
                        // keep whatever the fresh struct holds. More steps than ChannelHeader can
                        // hold make the indexing throw, and the inner catch then returns an empty
                        // Files.
                        for (int i = 0; i < light.DaySetting_Items.DaySetting_Setting.Count; i++)
                        {
                            fileStructure.ChannelHeader[i].ItemFlag = light.DaySetting_Items.DaySetting_Setting[i].ItemFlag;
                            // TimeStamp is rebuilt from the step's hour, minute and second on the
                            // fixed date 2000-01-01. Stamps within a schedule therefore differ
                            // only by time of day before they are converted to Unix seconds.
                            fileStructure.ChannelHeader[i].TimeStamp = light.DaySetting_Items.DaySetting_Setting[i].TimeStamp.Value.ToSecondsSinceUnixEpoch();
                            fileStructure.ChannelHeader[i].Ramp = light.DaySetting_Items.DaySetting_Setting[i].Ramp;
                            // Only as many channels as the step lists are written. Each goes to
                            // the same position j it has in the list, with its stored ChannelIndex
                            // and the numeric PWM and DAC forms.
                            for (int j = 0; j < light.DaySetting_Items.DaySetting_Setting[i].ChannelDataSetting.Count; j++)
                            {
                                fileStructure.ChannelHeader[i].ChannelData[j].ChannelIndex = light.DaySetting_Items.DaySetting_Setting[i].ChannelDataSetting[j].ChannelIndex;
                                fileStructure.ChannelHeader[i].ChannelData[j].PWM = light.DaySetting_Items.DaySetting_Setting[i].ChannelDataSetting[j].PWM_UNumber;
                                fileStructure.ChannelHeader[i].ChannelData[j].DAC = light.DaySetting_Items.DaySetting_Setting[i].ChannelDataSetting[j].DAC_UNumber;
                            }
                        }

                        //create Bin
                        BinFile = Config_file_struct.ToBinary(fileStructure);
                        // Every item gets dayFile.Name as FileName and the shared file_info.
                        files.File.Add(new fileItem()
                        {
                            FileName = dayFile.Name,
                            file = file_info,
                            BFileData = BinFile,
                            FileData = fileStructure,
                            lightData = light,
                        });
                    }

                    return files;
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.ToString());
                    return new Files();
                }
            }
            catch (Exception ex)
            {
                ReportBugControl.WriteBug(new Utils.Report.Error()
                {
                    Time = DateTime.Now,
                    Ex = ex.ToString()
                });
                return new Files();
            }
        }

        /// <summary>
        /// Reads schedules back in the order of fileData by taking each item's
        /// lightData.DaySetting_Items, where CreateGroupAutomaticFile stores them. A null list or
        /// an item without lightData throws; the error is shown and logged, and an empty list is
        /// returned, so the entries collected so far are lost.
        /// </summary>
        public static List<DaySetting_Data> GetGroupAutomaticData(List<fileItem> fileData)
        {
            try
            {
                List<DaySetting_Data> data = new List<DaySetting_Data>();

                foreach (var item in fileData)
                {
                    data.Add(item.lightData.DaySetting_Items);
                }

                return data;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
                ReportBugControl.WriteBug(new Utils.Report.Error()
                {
                    Time = DateTime.Now,
                    Ex = e.ToString()
                });
                return new List<DaySetting_Data>();
            }
        }

        /// <summary>
        /// Stores a config in two places from one XML string: first the application setting, saved
        /// at once, then the file written by SaveConfigFile. A null config writes nothing. If
        /// serialization throws, neither place changes. If the file write fails, the setting is
        /// already saved, and SaveConfigFile logs the failure itself, so nothing reaches this
        /// catch.
        /// </summary>
        public static void SafeGroupSettings(GroupLastSetting_Config groupSetting)
        {
            try
            {
                
                if (groupSetting == null)
                {
                    return;
                }

                string groupConfig = XML_WriterReader<GroupLastSetting_Config>.ToXml(groupSetting);
                Settings.Default.ConfigFile = groupConfig;
                Settings.Default.Save();
                SaveConfigFile(groupConfig);

            }
            catch (Exception e)
            {
                ReportBugControl.WriteBug(new Utils.Report.Error()
                {
                    Time = DateTime.Now,
                    Ex = e.ToString()
                });
                return;
            }

        }

        /// <summary>
        /// Rebuilds the last-setting config. Groups matched by name and file path take their data
        /// from the old controls. Unmatched groups use the new controls while the old list is
        /// grouped, and otherwise the data of the old config file's group of the same name.
        /// </summary>
        public static GroupLastSetting_Config CreateModifyGroupControlConfigFile(StartMode mode, string defaultPath, List<MasterLight> newGroupControl, List<MasterLight> oldGroupControl, GroupLastSetting_Config oldConfigFile)
        {
            try
            {
                GroupLastSetting_Config config = new GroupLastSetting_Config();
                config.ConfigStartMode = mode;
                config.DefaultPath = defaultPath;
                // Only entries with isGroup set produce a GroupSetting, in newGroupControl's
                // order. Mode and Connect always come from the new group, while the source of the
                // manual and schedule data depends on the three branches below.
                foreach (var group in newGroupControl)
                {
                    if (group.isGroup)
                    {
                        bool oldGroupFound = false;
                        List<Channel_Data> Opd = null;
                        List<DaySetting_Data> automaticData = null;

                        // The scan does not stop at the first match. With several old groups of
                        // the same name and path, the last one that has a GroupControl supplies
                        // the data. A match whose GroupControl is null still counts as found, so
                        // if no match has one, the setting gets null ManualData and AutomaticData.
                        foreach (var oldGroup in oldGroupControl)
                        {
                            if (oldGroup.Name == group.Name && oldGroup.FilePath == group.FilePath)
                            {
                                oldGroupFound = true;
                                if (oldGroup.GroupControl != null)
                                {
                                    Opd = new List<Channel_Data>();
                                    // Channel_Data holds DAC and PWM as strings, so the numeric
                                    // outputs are stored as their ToString() text; for example,
                                    // 512 becomes "512".
                                    foreach (var output in oldGroup.GroupControl.LightOutputData_Manual)
                                    {
                                        Opd.Add(new Channel_Data()
                                        {
                                            ChannelIndex = output.OutputIndex,
                                            DAC = output.DAC.ToString(),
                                            PWM = output.PWM.ToString(),
                                        });
                                    }

                                    automaticData = new List<DaySetting_Data>();
                                    // Each Files_Data entry overwrites automaticData, so only the
                                    // last entry's schedules survive; with no entries, the list
                                    // stays empty.
                                    foreach (var filesData in oldGroup.Files.Files_Data)
                                    {
                                        automaticData = GetGroupAutomaticData(filesData.File);
                                    }
                                }
                            }
                        }

                        if (oldGroupFound == true)
                        {
                            config.Groups_Settings.Add(new GroupSetting()
                            {
                                Name = group.Name,
                                Mode = group.Mode,
                                Connect = group.AutomaticConnect,
                                ManualData = Opd,
                                AutomaticData = automaticData,
                            });
                        }
                        else if (oldGroupFound == false && TestGroup.IsGrouped(oldGroupControl))
                        {
                            // This branch covers a group with no old match while
                            // TestGroup.IsGrouped reports the old list as grouped: the group's own
                            // current outputs and schedules are stored. A group whose GroupControl
                            // is null throws here, and the whole method then returns null.
                            List<Channel_Data> opd = new List<Channel_Data>();
                            foreach (var item in group.GroupControl.LightOutputData_Manual)
                            {
                                opd.Add(new Channel_Data()
                                {
                                    ChannelIndex = item.OutputIndex,
                                    DAC = item.DAC.ToString(),
                                    PWM = item.PWM.ToString(),
                                });
                            }

                            List<DaySetting_Data> automaticData2 = new List<DaySetting_Data>();
                            foreach (var filesData in group.Files.Files_Data)
                            {
                                automaticData2 = GetGroupAutomaticData(filesData.File);
                            }

                            config.Groups_Settings.Add(new GroupSetting()
                            {
                                Name = group.Name,
                                Mode = group.Mode,
                                Connect = group.AutomaticConnect,
                                ManualData = opd,
                                AutomaticData = automaticData2,
                            });
                        }
                        else
                        {
                            // Otherwise the data comes from the first group in oldConfigFile with
                            // the same name, matched by name only. With no old config or no such
                            // group, both lists start empty rather than null. Example: a new group
                            // "B" with a "B" saved earlier keeps the saved manual data and
                            // schedules, while Mode and Connect come from the live group.
                            GroupSetting oldSetting = oldConfigFile?.Groups_Settings.Find(setting => setting.Name == group.Name);
                            config.Groups_Settings.Add(new GroupSetting()
                            {
                                Name = group.Name,
                                Mode = group.Mode,
                                Connect = group.AutomaticConnect,
                                ManualData = oldSetting?.ManualData ?? new List<Channel_Data>(),
                                AutomaticData = oldSetting?.AutomaticData ?? new List<DaySetting_Data>(),
                            });
                        }
                    }
                }
                return config;
            }
            catch (Exception e)
            {
                ReportBugControl.WriteBug(new Utils.Report.Error()
                {
                    Time = DateTime.Now,
                    Ex = e.ToString()
                });
                // Any exception above yields null, not an empty config, so callers must check for
                // null.
                return null;
            }
        }

        /// <summary>
        /// Builds a config from every isGroup entry of GroupControl with its current outputs and
        /// the last Files_Data entry's schedules. It differs from CreateConfigFile in two ways:
        /// Connect comes from isConnected instead of AutomaticConnect, and there is no null check,
        /// so a null list ends in the catch and returns null.
        /// </summary>
        public static GroupLastSetting_Config CreateModifyConfigFile(StartMode mode, string defaultPath, List<MasterLight> GroupControl)
        {
            try
            {
                // Opd and automaticData are reassigned for every group, so each GroupSetting gets
                // its own lists.
                List<Channel_Data> Opd = null;
                List<DaySetting_Data> automaticData = null;
                GroupLastSetting_Config config = new GroupLastSetting_Config();
                config.ConfigStartMode = mode;
                config.DefaultPath = defaultPath;
                foreach (var group in GroupControl)
                {
                    if (group.isGroup)
                    {
                        Opd = new List<Channel_Data>();
                        foreach (var output in group.GroupControl.LightOutputData_Manual)
                        {
                            Opd.Add(new Channel_Data()
                            {
                                ChannelIndex = output.OutputIndex,
                                DAC = output.DAC.ToString(),
                                PWM = output.PWM.ToString(),
                            });
                        }

                        automaticData = new List<DaySetting_Data>();
                        // As in the other builders, only the last Files_Data entry's schedules are
                        // kept.
                        foreach (var filesData in group.Files.Files_Data)
                        {
                            automaticData = GetGroupAutomaticData(filesData.File);
                        }

                        config.Groups_Settings.Add(new GroupSetting()
                        {
                            Name = group.Name,
                            Mode = group.Mode,
                            Connect = group.isConnected,
                            ManualData = Opd,
                            AutomaticData = automaticData,
                        });
                    }
                }
                return config;
            }
            catch (Exception e)
            {
                ReportBugControl.WriteBug(new Utils.Report.Error()
                {
                    Time = DateTime.Now,
                    Ex = e.ToString()
                });
                return null;
            }
        }

        /// <summary>
        /// The config kept at closing: the saved start mode, default path and each saved group's mode and
        /// connection stay as the guide or the group settings saved them, the groups give their manual
        /// data and schedules, and a group not saved yet is added as CreateModifyConfigFile builds it.
        /// Without a saved config, CreateModifyConfigFile's config.
        /// </summary>
        public static GroupLastSetting_Config CreateLastSettingConfigFile(GroupLastSetting_Config savedConfigFile, StartMode mode, string defaultPath, List<MasterLight> GroupControl)
        {
            // If CreateModifyConfigFile fails and returns null, null is returned even when a saved
            // config exists.
            GroupLastSetting_Config config = CreateModifyConfigFile(mode, defaultPath, GroupControl);
            if (savedConfigFile == null || config == null)
            {
                return config;
            }

            // savedConfigFile is changed in place and returned, so the caller's object and the
            // result are the same instance. Example: with saved groups A and B and live groups A
            // and C, A's ManualData and AutomaticData are replaced, B stays untouched, and C is
            // appended with the Mode and isConnected value it has now.
            foreach (var item in config.Groups_Settings)
            {
                // Matching is by Name alone and takes the first saved group with that name.
                GroupSetting saved = savedConfigFile.Groups_Settings.Find(setting => setting.Name == item.Name);
                if (saved == null)
                {
                    savedConfigFile.Groups_Settings.Add(item);
                }
                else
                {
                    saved.ManualData = item.ManualData;
                    saved.AutomaticData = item.AutomaticData;
                }
            }
            return savedConfigFile;
        }

        /// <summary>
        /// Same walk as CreateModifyConfigFile, but Connect comes from AutomaticConnect. A null
        /// GroupControl gives a config that has the mode and path but no groups.
        /// </summary>
        public static GroupLastSetting_Config CreateConfigFile(StartMode mode, string defaultPath, List<MasterLight> GroupControl)
        {
            try
            {
                List<Channel_Data> Opd = null;
                List<DaySetting_Data> automaticData = null;
                GroupLastSetting_Config config = new GroupLastSetting_Config();
                config.ConfigStartMode = mode;
                config.DefaultPath = defaultPath;

                if (GroupControl != null)
                {
                    foreach (var group in GroupControl)
                    {
                        if (group.isGroup)
                        {
                            Opd = new List<Channel_Data>();
                            foreach (var output in group.GroupControl.LightOutputData_Manual)
                            {
                                Opd.Add(new Channel_Data()
                                {
                                    ChannelIndex = output.OutputIndex,
                                    DAC = output.DAC.ToString(),
                                    PWM = output.PWM.ToString(),
                                });
                            }

                            automaticData = new List<DaySetting_Data>();
                            // Again, only the last Files_Data entry's schedules are kept.
                            foreach (var filesData in group.Files.Files_Data)
                            {
                                automaticData = GetGroupAutomaticData(filesData.File);
                            }

                            config.Groups_Settings.Add(new GroupSetting()
                            {
                                Name = group.Name,
                                Mode = group.Mode,
                                Connect = group.AutomaticConnect,
                                ManualData = Opd,
                                AutomaticData = automaticData,
                            });
                        }
                    }
                }
                return config;
            }
            catch (Exception e)
            {
                ReportBugControl.WriteBug(new Utils.Report.Error()
                {
                    Time = DateTime.Now,
                    Ex = e.ToString()
                });
                return null;
            }
        }

        /// <summary>
        /// Loads the saved config from Settings.Default.ConfigFile when it is non-empty, and
        /// otherwise from the config file, which is then copied into the setting. Returns null when
        /// neither source holds anything; when anything throws, the error is shown and logged and
        /// null is also returned.
        /// </summary>
        public static GroupLastSetting_Config LoadGroupSettings()
        {
            try
            {
                // Both sources are empty, so there is nothing to load.
                if (Settings.Default.ConfigFile == null || Settings.Default.ConfigFile == string.Empty)
                {
                    if (!File_Controls.FileExist(Strings.LightDrop_Configuration_Directory, Strings.Light_Config_file))
                    {
                        return null;
                    }
                }

                GroupLastSetting_Config config = new GroupLastSetting_Config();
                // A null or empty setting with an existing file reads the file below.
                if (!string.IsNullOrEmpty(Settings.Default.ConfigFile))
                {
                    // The setting wins over the file even when both exist, so the file is read
                    // only while the setting is empty.
                    GroupLastSetting_Config config1 = XML_WriterReader<GroupLastSetting_Config>.FromXml(Settings.Default.ConfigFile);

                    foreach (var item in config1.Groups_Settings)
                    {
                        foreach (var daySetting in item.AutomaticData)
                        {
                            foreach (var step in daySetting.DaySetting_Setting)
                            {
                                // Each step's constructor seeds its channel list with
                                // Number_Of_Channels default entries, and the list setter ignores
                                // any assigned list, so the defaults sit at the front. RemoveRange
                                // drops exactly that many entries from the front, leaving only
                                // entries the reader added after them. A list with fewer entries
                                // makes RemoveRange throw, and the whole load returns null.
                                step.ChannelDataSetting.RemoveRange(0, Int_Numbers.Number_Of_Channels);
                            }
                        }
                    }

                    config = config1;

                }
                else
                {
                    if (File_Controls.FileExist(Strings.LightDrop_Configuration_Directory, Strings.Light_Config_file))
                    {
                        string configFile = File_Controls.ReadFile(Strings.LightDrop_Configuration_Directory, Strings.Light_Config_file);
                        GroupLastSetting_Config configOld = XML_WriterReader<GroupLastSetting_Config>.FromXml(configFile);
                        foreach (var item in configOld.Groups_Settings)
                        {
                            foreach (var daySetting in item.AutomaticData)
                            {
                                foreach (var step in daySetting.DaySetting_Setting)
                                {
                                    // The same trimming as for the setting branch.
                                    step.ChannelDataSetting.RemoveRange(0, Int_Numbers.Number_Of_Channels);
                                }
                            }
                        }

                        config = configOld;

                        // The setting is filled only after parsing and trimming succeed, and from
                        // then on later loads take the setting branch.
                        Settings.Default.ConfigFile = configFile;
                        Settings.Default.Save();
                    }
                }
                return config;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
                ReportBugControl.WriteBug(new Utils.Report.Error()
                {
                    Time = DateTime.Now,
                    Ex = e.ToString()
                });
                return null;
            }
        }

        /// <summary>
        /// Rewrites the config file under LightDrop_Configuration_Directory with the given XML
        /// text, deleting any old copy first. Errors are logged here and not rethrown, so
        /// SafeGroupSettings cannot tell whether the write succeeded.
        /// </summary>
        static void SaveConfigFile(string configFile)
        {
            try{
                // File.Delete does nothing when the file is missing, but it throws if the
                // directory is missing, so the directory is made first.
                File_Controls.CreateDirectory(Strings.LightDrop_Configuration_Directory);
                System.IO.File.Delete(Strings.LightDrop_Configuration_Directory + "\\" + Strings.Light_Config_file);
                File_Controls.WriteFile(Strings.LightDrop_Configuration_Directory, Strings.Light_Config_file, configFile);
            }
            catch(Exception e){
                ReportBugControl.WriteBug(new Utils.Report.Error()
                {
                    Time = DateTime.Now,
                    Ex = e.ToString()
                });
                return;
            }
        }
    }
}
