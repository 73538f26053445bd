/*
 * Builds a subfolder path from the last two segments of the local application data folder.
 */
using System;

namespace TorbeRo.Base.Schedule
{
    public static class ScheduleHelper
    {
        public static string GetDataSubFolder()
        {
            string dataSubFolder = string.Empty;
            // Trimming makes a path ending in '\' still yield its last two real segments.
            string localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).TrimEnd(new char[] {'\\', ' '});
            int subFolderIndex;
            int prevFolderIndex = 0;
            if (0 < (subFolderIndex = localAppData.LastIndexOf('\\', localAppData.Length - 1)))
                prevFolderIndex = localAppData.LastIndexOf('\\', subFolderIndex - 1);
            if (0 < prevFolderIndex)
                dataSubFolder = localAppData.Substring(prevFolderIndex);
            else
                FO.WriteWarning("Data subfolder is empty. Local application data folder: {0}", localAppData);

            return dataSubFolder;
        }
    }
}
