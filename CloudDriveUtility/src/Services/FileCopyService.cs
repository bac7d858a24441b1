using System;
using System.IO;

namespace CloudDriveUtility.Services
{
    public class FileCopyService
    {
        public void CopyWithOverwrite(string sourcePath, string destinationPath)
        {
            string fileName = Path.GetFileName(sourcePath);

            try
            {
                File.Copy(sourcePath, destinationPath, true);
                Log.WriteErrorLog("File copied [" + fileName + "] to [" + destinationPath + "]");
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("File copy failed [" + fileName + "][" + ex + "]");
            }
        }
    }
}
