using System;

namespace GarviNix.Utility.LargeFileBackup
{
    class LargeFileMergeSplitFiles
    {
        #region Private constant variables

        /// <summary>
        /// Read buffer of 384 KiB (393216 bytes) used for copying each chunk.
        /// </summary>
        private const int readChunkSize = 393216;
        #endregion
        /// <summary>
        /// To merge multiple files in to one
        /// </summary>
        /// <param name="inputDirectoryPath">Directory which contains all input files</param>
        /// <param name="filename">Input file name</param>
        /// <param name="outputFilePath">merged file of out</param>
        public void MergeFiles(string inputDirectoryPath, string filename, string outputFilePath, int totalSplitCount)
        {
            int chunkNum = 0;
            try
            {
                // Create truncates any existing file, so no old trailing bytes remain after a
                // shorter merge.
                using (System.IO.FileStream outputStream = System.IO.File.Create(outputFilePath))
                {
                    System.IO.BinaryWriter outputFileWriter = new System.IO.BinaryWriter(outputStream);
                    do
                    {
                        string[] files = System.IO.Directory.GetFiles(inputDirectoryPath, "*.*");
                        String chunknoString = ConvertChunkNumberToString(chunkNum);
                        string filename1 = filename + chunknoString;
                        bool chunkFound = false;
                        foreach (String file in files)
                        {
                            string chunkFileName = System.IO.Path.GetFileName(file);
                            if (filename1.ToLower().Equals(chunkFileName.ToLower()))
                            {
                                mergeSplitFile(file, outputFileWriter);
                                chunkNum++;
                                chunkFound = true;
                                break;
                            }
                        }
                        if (!chunkFound)
                        {
                            throw new System.IO.FileNotFoundException("Chunk file not found.", filename1);
                        }
                    } while (totalSplitCount > chunkNum);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Copies one file into the destination. Errors are written to the console and passed on to the caller.
        /// </summary>
        public static void MergeFile(string sourceFilePath, string destFilePath)
        {
            try
            {
                using (System.IO.FileStream outputStream = System.IO.File.Create(destFilePath))
                {
                    using (System.IO.BinaryWriter outputFileWriter = new System.IO.BinaryWriter(outputStream))
                    {
                        mergeSplitFile(sourceFilePath, outputFileWriter);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        #region Private methods
        /// <summary>
        /// To merge one file to output file
        /// </summary>
        /// <param name="inputFilePath">File which need to be merged</param>
        /// <param name="outpurFileWriter">Output file binary writer</param>
        private static void mergeSplitFile(string inputFilePath, System.IO.BinaryWriter outpurFileWriter)
        {
            try
            {
                using (System.IO.FileStream chunkStream = System.IO.File.OpenRead(inputFilePath))
                {
                    System.IO.BinaryReader chunkReader = new System.IO.BinaryReader(chunkStream);
                    byte[] read = new byte[readChunkSize];
                    int bytesRead;
                    // Copy errors are passed on to the caller, so the merge stops at a failed
                    // chunk instead of moving on to the next number.
                    while ((bytesRead = chunkStream.Read(read, 0, readChunkSize)) > 0)
                    {
                        outpurFileWriter.Write(read, 0, bytesRead);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// To convert chunk number to string
        /// </summary>
        /// <param name="chunkNum">Chunk number as int</param>
        /// <returns>File suffix in string format</returns>
        private string ConvertChunkNumberToString(int chunkNum)
        {
            string chNum = string.Empty;
            chNum = Convert.ToString(chunkNum);

            switch (chNum.Length)
            {
                case 1:
                    chNum = "_000" + chNum;
                    break;
                case 2:
                    chNum = "_00" + chNum;
                    break;
                case 3:
                    chNum = "_0" + chNum;
                    break;
                default:
                    chNum = "_" + chNum;
                    break;
            }
            return chNum;
        }
        #endregion
    }
}
