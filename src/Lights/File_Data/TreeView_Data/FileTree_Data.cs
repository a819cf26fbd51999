/*
 * Groups light configuration files for display in a tree. FileTree_Data holds a list of Files, and
 * each Files holds a name, a channel count and its fileItem entries. Each fileItem pairs a file's
 * raw bytes with its parsed file_lcf_v1_t, its light GUI text, its SlaveLight data and its
 * FSIOfileItem.
 */
using CommunicationLibrary.Communication.APIextensions.FSIO_Client.FSIOitems;
using GrowLight_SW_Multi.Lights.Files.Config_File;
using GrowLight_SW_Multi.Lights.Light_Data;
using System.Collections.Generic;

namespace GrowLight_SW_Multi.Lights.File_Data.TreeView_Data
{
    public class FileTree_Data
    {
        public List<Files> Files_Data { get; set; } = new List<Files>();
    }

    public class Files
    {
        public string Name { get; set; } = "";
        public int NumberOfChannels = Constants_Data.Int_Numbers.Number_Of_Channels;

        public List<fileItem> File { get; set; } = new List<fileItem>();

    }

    public class fileItem
    {
        public bool change { get; set; } = new bool();

        public string FileName { get; set; } = "";
        public List<byte> BFileData { get; set; } = new List<byte>();
        public file_lcf_v1_t FileData { get; set; } = new file_lcf_v1_t();
        public string LightGUI { get; set; } = "";

        public SlaveLight lightData { get; set; } = new SlaveLight();

        public FSIOfileItem file { get; set; } = new FSIOfileItem();

        public fileItem()
        {
            file = new FSIOfileItem();
        }
        /// <summary>
        /// The passed item replaces the fresh FSIOfileItem, so this entry and the caller share the
        /// same object.
        /// </summary>
        public fileItem(FSIOfileItem item)
        {
            file = new FSIOfileItem();
            file = item;
        }

    }
}
