/*
 * Settable carrier for one command-line run: account, profile and key strings, the close, source,
 * temp, session, mirror and destination paths, and switches for proxy, local backup, rsync,
 * encrypted storage and restore-to-original.
 */
namespace GarviNix.Utility
{
    public class CLUCommandParameters
    {
        public string UserName { get; set;}        
        public string ProfileName { get; set;}    
        public string Password { get; set;}          
        public string CLUCloseFilePath { get; set;}  
        public string SourcePath { get; set;}        
        public string BWFile { get; set;}            
        public string CLUTempPath { get; set; }      
        public string PrivateKey { get; set;}        
        public bool Proxy { get; set;}               
        public string SessionFile { get; set;}       
        public string MirrorPath { get; set;}        
        public string Destination { get; set;}
        public bool IsLocalBackup { get; set;}       
        public bool RsyncEncStorage { get; set;}     
        public bool IsRsync { get; set;}               
        public bool IsRestoreToOriginal { get; set;} 
        /// <summary>
        /// Port number and cut-off time are held as text, and nothing here checks their format;
        /// every string starts out null.
        /// </summary>
        public string PortNo { get; set;}            
        public string CutOffTime { get; set;}          
        public string SSLEXEName { get; set;}            
        public string UtilityUploadType { get; set; }  
    }
}
