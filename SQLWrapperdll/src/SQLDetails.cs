/*
 * Runs SQL Server backups and restores by writing argument files for an external tool, starting
 * it, and keeping state in INI files through the Win32 profile-string calls. A backup goes
 * SQLDBbackup, GetDBdetails, checkstatus, then DoFullBackup, DoDIffBackup or DoINCBackup. Each of
 * these runs the tool, checks for its output file and packs results into the set's ".linc" zip.
 * Restoredatabase inspects that archive, extracts the differential, runs one or two restore steps
 * in order and deletes what it extracted. The fields sApploc and nchkcancel are shared across
 * calls, and most methods catch their own exceptions.
 */
using System;
using System.Data.SqlClient;

using System.Collections;
using System.Collections.Generic;

using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using Ionic.Zip;
using Ionic.Zlib;


namespace SQLWrapperdll
{

public partial class SQLDetails
{
         /// <summary>
         /// Instance flag shared by every method on this object. ExecuteShellforSQLExchange sets it
         /// when the cancel file asks for a stop. DoFullBackup, DoDIffBackup and DoINCBackup read
         /// it after the tool exits, so a dump that exists but was cut short is not counted as
         /// success. The polling loop never clears it. SQLDBbackup and Restoredatabase reset it
         /// before their work, so a cancel stays visible until the next such call.
         /// </summary>
         private bool nchkcancel;
            #region

          /// <summary>
          /// Win32 profile call that sets key=val under [section] in filePath. It creates the file
          /// when it is absent, but not the folder. Every INI write in this class goes through it,
          /// so Sqlbackup.ini and each set's Sqldb.ini are plain INI text.
          /// </summary>
          [DllImport("kernel32.dll")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
         /// <summary>
         /// Win32 profile call that copies the value of section/key into retVal, or the default
         /// when the file, section or key is missing. Every caller in this class passes "" as the
         /// default and 1020 as the size. A missing value therefore reads back as an empty string,
         /// and a longer value is cut to fit the buffer. Callers treat "" as "not recorded"
         /// throughout; for example, an empty full-backup time makes checkstatus choose a full
         /// backup.
         /// </summary>
         [DllImport("kernel32.dll")]
       private static extern int GetPrivateProfileString(string section,string key, string def, System.Text.StringBuilder retVal,int size, string filePath);


            #endregion



        /// <summary>
        /// Reads the last full, differential and log backup times of every database from msdb and
        /// stores them in "backuppath" + "Sqlbackup.ini" under "server-&gt;db". backuppath must end
        /// in a separator. Returns true when at least one row is written.
        /// </summary>
        public bool GetDBdetails(string servername, string username, string password,string backuppath)
        {
            bool bret = false;
           try{

         string connectionString="";

            // Both user and password must be non-empty for them to be put into the connection
            // string. Otherwise only Windows authentication is used.
            if (username.Length >= 1 && password.Length >= 1)
            {
                // SQL Server authentication: the user and password go into the connection string
                // as given. Example: server "HOST\SQL1" with user "backup" gives
                // "server=HOST\SQL1;uid=backup;pwd=…". A user with an empty password falls to the
                // else branch and connects with Windows authentication instead.
                connectionString = String.Format(
           "server={0};uid={1};pwd={2}", servername, username, password);
                // Only the user name reaches the trace file; the password is kept out of the log.
                writetrace("Connection string with username  " + username, sApploc);

            }
            else
            {
                // Integrated Security=SSPI runs the query as the Windows account of the calling
                // process. That account's rights on master and msdb decide which databases and
                // which backup history rows are visible.
                connectionString = String.Format(
            "server={0};Integrated Security=SSPI", servername);
                writetrace("Connection string without user  ", sApploc);
            }
               string query = "SELECT  name ,\r\n            recovery_model_desc ,\r\n            state_desc ,\r\n            D AS 'Last Full Backup' ,\r\n            I AS 'Last Differential Backup' ,\r\n            L AS 'Last log Backup'\r\n    FROM    ( SELECT    db.name ,\r\n                        db.state_desc ,\r\n                        db.recovery_model_desc ,\r\n                        type ,\r\n                        backup_finish_date\r\n              FROM      master.sys.databases db\r\n                        LEFT OUTER JOIN msdb.dbo.backupset a ON a.database_name = db.name\r\n            ) AS Sourcetable \r\n        PIVOT \r\n            ( MAX(backup_finish_date) FOR type IN ( D, I, L ) ) AS MostRecentBackup";


               // The using blocks close the reader, command and connection even when a read
               // throws, so the catch below only has to record the failure.
               using (SqlConnection connection = new SqlConnection(connectionString))
               {
                   // Open throws for an unreachable server or a failed login. That goes straight
                   // to the catch below, and the method returns false.
                   connection.Open();
                   using (SqlCommand command = new SqlCommand(query, connection))
                   {
                       using (SqlDataReader reader = command.ExecuteReader())
                       {
                           string name = "";
                           string rmodel = "";
                           while (reader.Read())
                           {
                               // The three time strings are reset for each row. A database with no
                               // backup of a type therefore gets an empty value and never inherits
                               // the time of the database before it.
                               string fullBackup = "";
                               string diffBackup = "";
                               string logBackup = "";

                               try
                               {
                                   name = reader.GetString(0);

                               }
                               catch (Exception )
                               {

                               }

                              

                               try
                               {
                                   rmodel = reader.GetString(1);

                               }
                               catch (Exception)
                               {

                               }

                               try
                               {
                                   // For a type that was never backed up, GetSqlDateTime returns a
                                   // null SqlDateTime and the cast to DateTime throws; the empty
                                   // catch keeps fullBackup as "". ToString uses the current
                                   // culture, so the stored text follows the machine's date format
                                   // and is later compared only as text. The Sqlbackup.ini copy
                                   // and the Sqldb.ini copy both come from this same ToString
                                   // form, so equal times give equal strings.
                                   fullBackup = ((DateTime)reader.GetSqlDateTime(3)).ToString();

                               }
                               catch (Exception)
                               {

                               }

                               try
                               {
                                   // Same null handling as the full time: a database with no
                                   // differential yet stores an empty Diff Backup Time.
                                   diffBackup = ((DateTime)reader.GetSqlDateTime(4)).ToString();

                               }
                               catch (Exception)
                               {

                               }

                               try
                               {
                                   // Same for the log time. It stays empty for any database with
                                   // no log backup in msdb's history.
                                   logBackup = ((DateTime)reader.GetSqlDateTime(5)).ToString();

                               }
                               catch (Exception)
                               {

                               }

                              

                              // Each database gets its own section named "server->db", for example
                              // "HOST\SQL1->sales", and the backslash of the instance name is
                              // kept. These four keys are the server-side values that checkstatus
                              // compares with the copy saved in the set's Sqldb.ini. All four are
                              // rewritten on every run, so they describe the latest query.
                              WritePrivateProfileString(servername + "->" + name, "Recovery Model",rmodel , backuppath + "Sqlbackup.ini");
                              WritePrivateProfileString(servername + "->" +name, "Log Backup Time",logBackup , backuppath + "Sqlbackup.ini");
                              WritePrivateProfileString(servername + "->" + name, "Diff Backup Time",diffBackup , backuppath + "Sqlbackup.ini");
                              WritePrivateProfileString(servername + "->" + name, "Full Backup Time", fullBackup, backuppath + "Sqlbackup.ini");
                              // Set inside the loop, so a single written database is enough for
                              // true. A server whose query returns no rows yields false even
                              // though the connection worked.
                              bret = true;
                           }
                       }
                   }
                   connection.Close();
               }

            }
           catch (Exception ex)
           {
               // Every failure lands here: a failed Open, a failed query or a throw while writing.
               // Rows written before the throw stay in the INI, so the file can hold a partial
               // refresh next to the failure mark.
               bret = false;
               // The failure is recorded under the bare server name, not under "server->db".
               WritePrivateProfileString(servername , "Connection", "failure", backuppath + "\\Sqlbackup.ini");
               writetrace("Error in GetDBdetails" + ex.ToString(), sApploc);
           }
            return bret;
            
        }

        /// <summary>
        /// Same query as GetDBdetails, but only the row for this database is written, into its
        /// Sqldb.ini, together with the schedule type and the next "Count". Returns false when the
        /// database is not found.
        /// </summary>
        public bool WriteDBdetails(string servername, string database, string username, string password, string backuppath, string schduletype)
        {
            bool bret = false;
            try
            {

                string connectionString = "";

                if (username.Length >= 1 && password.Length >= 1)
                {
                    connectionString = String.Format(
               "server={0};uid={1};pwd={2}", servername, username, password);
                    writetrace("Connection string with username  " + username, sApploc);

                }
                else
                {
                    connectionString = String.Format(
                "server={0};Integrated Security=SSPI", servername);
                    writetrace("Connection string without user  ", sApploc);
                }
                // Same pivot query as GetDBdetails. All databases come back, and the wanted one is
                // picked on the client by name, so only one row of the result is used.
                string query = "SELECT  name ,\r\n            recovery_model_desc ,\r\n            state_desc ,\r\n            D AS 'Last Full Backup' ,\r\n            I AS 'Last Differential Backup' ,\r\n            L AS 'Last log Backup'\r\n    FROM    ( SELECT    db.name ,\r\n                        db.state_desc ,\r\n                        db.recovery_model_desc ,\r\n                        type ,\r\n                        backup_finish_date\r\n              FROM      master.sys.databases db\r\n                        LEFT OUTER JOIN msdb.dbo.backupset a ON a.database_name = db.name\r\n            ) AS Sourcetable \r\n        PIVOT \r\n            ( MAX(backup_finish_date) FOR type IN ( D, I, L ) ) AS MostRecentBackup";




             
                using (SqlConnection connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    using (SqlCommand command = new SqlCommand(query, connection))
                    {
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            // Declared once outside the loop. Only the matching row reaches the
                            // writes, because the loop breaks right after them.
                            string fullBackup = "";
                            string diffBackup = "";
                            string logBackup = "";
                            string name = "";
                            string rmodel = "";
                            while (reader.Read())
                            {
                                try
                                {
                                    name = reader.GetString(0);

                                    // Exact, ordinal comparison: "Sales" and "sales" differ, so
                                    // callers must pass the name in the same case that
                                    // sys.databases reports. A non-matching row goes straight to
                                    // the next row without touching the time strings.
                                    if (name != database) continue;

                                }
                                catch (Exception)
                                {

                                }

                                
                                
                                try
                                {
                                    rmodel = reader.GetString(1);

                                }
                                catch (Exception)
                                {

                                }

                                try
                                {
                                    // A null time throws on the cast, and the catch leaves the
                                    // string empty, as in GetDBdetails.
                                    DateTime dbtime = (DateTime)reader.GetSqlDateTime(3);

                                    fullBackup = dbtime.ToString();

                                }
                                catch (Exception e)
                                {

                                }

                                try
                                {
                                    DateTime dbtime = (DateTime)reader.GetSqlDateTime(4);

                                    diffBackup = dbtime.ToString();

                                }
                                catch (Exception e)
                                {

                                }

                                try
                                {
                                    DateTime dbtime = (DateTime)reader.GetSqlDateTime(5);

                                    logBackup = dbtime.ToString();
                                }
                                catch (Exception e)
                                {

                                }

                                int iseq = 1;

                                // Buffer for the current Count; its 1020 characters match the size
                                // passed to GetPrivateProfileString.
                                System.Text.StringBuilder sval = new System.Text.StringBuilder(1020);

                                string sserver = "";
                                // Instance names keep their backslash in INI section names but not
                                // in folder names. "HOST\SQL1" becomes "HOST SQL1" here, the same
                                // folder the backup methods write into.
                                if ( servername.Contains("\\") == true)
                                {
                                    sserver = servername.Replace("\\", " ");
                                }
                                else
                                {
                                    sserver = servername;
                                }

                                // Check if the file exists.

                                string filepath = backuppath + "\\" + sserver + "\\" + name + "\\Sqldb.ini";

                                if (System.IO.File.Exists(filepath) == false)
                                {
                                    iseq = 1;
                                }
                                
                                // Reads the Count left by the previous write to this set. A
                                // missing file or key gives "" through the empty default.
                                GetPrivateProfileString("Backup", "Count", "", sval, 1020, filepath);

                                // A missing count starts the set at 1. Otherwise the count goes up
                                // by one, so a full backup after a fresh folder gets 1.
                                if (sval.ToString() != "")
                                {
                                    // Example: a stored Count of 3 becomes 4. Text that is not a
                                    // number makes ToInt32 throw. That goes to the outer catch, so
                                    // nothing below is written and the method returns false.
                                    iseq = System.Convert.ToInt32(sval.ToString());
                                    iseq++;
                                }
                                else iseq = 1;
                                
                                 // Sqldb.ini gets the same section and key names as Sqlbackup.ini.
                                 // getdbstatus can therefore read it with the same calls, and
                                 // checkstatus can compare the two files as plain strings.
                                 // WritePrivateProfileString creates Sqldb.ini if needed, but the
                                 // set folder must already exist.
                                 WritePrivateProfileString(servername + "->" + name, "Recovery Model", rmodel,filepath);
                                 WritePrivateProfileString(servername + "->" + name, "Log Backup Time", logBackup, filepath);
                                 WritePrivateProfileString(servername + "->" + name, "Diff Backup Time", diffBackup, filepath);
                                 WritePrivateProfileString(servername + "->" + name, "Full Backup Time", fullBackup, filepath);
                                 // BackupType is the schedule type for this set, with its case
                                 // kept as passed. DoFullBackup passes the schedule type,
                                 // DoDIffBackup passes "DIFF" and DoINCBackup passes "INC".
                                 // checkstatus compares it case-insensitively with the next run's
                                 // type, and checkforrestorediff reads it to choose the restore
                                 // path.
                                 WritePrivateProfileString("Backup", "BackupType", schduletype, filepath);

                                 // Count is written after the data keys. Each successful call
                                 // raises it by one: a full backup into a fresh folder stores 1,
                                 // and two log backups after it bring it to 3.
                                 WritePrivateProfileString("Backup", "Count", iseq.ToString(), filepath);
                                 bret = true;


                                // Only one database is wanted, so reading stops after its row.
                                break;

                            }
                        }
                    }
                    connection.Close();
                }

            }
            catch (Exception ex)
            {
                bret = false;
                writetrace("Error in WriteDBdetails " + ex.ToString(), sApploc);
            }
            // false covers no matching row, a failed connection and a bad Count alike.
            // DoFullBackup and DoDIffBackup mark LastBkp as Failure when they get false.
            return bret;

        }


        public void backupdatabase(string servername, string username, string password, string database)
        {

        }

        /// <summary>
        /// True only when the first line of "sch_term.txt" in the app folder is exactly "3". A
        /// missing file, any other value or a read error counts as not cancelled.
        /// </summary>
        public bool Checkforcancel()
        {
            string line = "";
            try
            {
                // The file is checked on every call, and ExecuteShellforSQLExchange calls this
                // once a second. A "3" written during a run is therefore seen within about a
                // second.
                if (File.Exists(sApploc + "\\sch_term.txt") == true)
                {
                    using (StreamReader reader = new StreamReader(sApploc + "\\sch_term.txt"))
                    {
                        // Only the first line is read. ReadLine returns null for an empty file,
                        // and null is not equal to "3", so an empty file does not cancel.
                        line = reader.ReadLine();
                        reader.Close();
                    }
                }

                // Ordinal comparison: "3 " with a trailing space, or any other value, counts as no
                // cancel.
                if (line == "3") return true;

                return false;

            }
            catch (Exception ex)
            {

            }



            return false;
            

        }

        /// <summary>
        /// Get the status of the database backup,status,diff,and log
        /// </summary>
        /// <param name="backuppath"></param>
        /// <param name="recoverymodel"></param>
        /// <param name="fullbkptime"></param>
        /// <param name="diffbkptime"></param>
        /// <param name="logbkptime"></param>
        /// <param name="backuptype"></param>

        public void getdbstatus(string servername,string databasename, string backuppath, ref string recoverymodel, ref string fullbkptime, ref string diffbkptime, ref string logbkptime, ref string backuptype)
        {

           
            try
            {
                string spath = "";
                // Same folder rule as checkstatus: "HOST\SQL1" maps to the folder "HOST SQL1".
                // This reads the Sqldb.ini that WriteDBdetails wrote for the set.
                if (servername.Contains("\\") == true)
                {

                   string sservername = servername.Replace("\\", " ");

                   spath = backuppath + "\\" + sservername + "\\" + databasename + "\\Sqldb.ini";
                }
                else
                {
                    spath = backuppath + "\\" + servername + "\\" + databasename + "\\Sqldb.ini";
                }



                // One buffer per value, each sized to the 1020 passed to the reads below.
                System.Text.StringBuilder sval = new System.Text.StringBuilder(1020);
                System.Text.StringBuilder sval1 = new System.Text.StringBuilder(1020);
                System.Text.StringBuilder sval2 = new System.Text.StringBuilder(1020);
                System.Text.StringBuilder sval3 = new System.Text.StringBuilder(1020);
                System.Text.StringBuilder sval4 = new System.Text.StringBuilder(1020);

                // Section names keep the original server name with its backslash; only the folder
                // path uses the space form. A missing file or key reads as "" through the empty
                // default.
                GetPrivateProfileString(servername + "->" + databasename, "Recovery Model", "", sval, 1020, spath);
                GetPrivateProfileString(servername + "->" + databasename, "Full Backup Time", "", sval1, 1020, spath);
                GetPrivateProfileString(servername + "->" + databasename, "Diff Backup Time", "", sval2, 1020, spath);
                GetPrivateProfileString(servername + "->" + databasename, "Log Backup Time", "", sval3, 1020, spath);
                // BackupType lives in the "Backup" section, which is shared by the whole file
                // rather than tied to the per-database section.
                GetPrivateProfileString("Backup", "BackupType", "", sval4, 1020, spath);


                 // The ref outputs are assigned only after all five reads. If a read throws, the
                 // caller's variables keep the values they came in with.
                 recoverymodel = sval.ToString();
                 fullbkptime = sval1.ToString();
                 diffbkptime = sval2.ToString();
                 logbkptime = sval3.ToString();
                 backuptype = sval4.ToString();
                
            }
            catch (Exception ex)
            {

            }





        }


        /// <summary>
        /// True for master, model, msdb and tempdb in any letter case, for example "MSDB".
        /// checkstatus uses it to send these databases to a full backup before any INI state is
        /// read.
        /// </summary>
        public bool checksystemdb(string database)
        {

            if ((database.ToLower() == "master") || (database.ToLower() == "model") || (database.ToLower() == "msdb") || (database.ToLower() == "tempdb"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Picks "FULLBACKUP" or "INCREMENTALDIFF" for one database. The checks run cheapest and
        /// most decisive first, and any missing or unreadable piece of state falls back to a full
        /// backup. A differential is chosen only when every saved file is present and the saved
        /// times still match.
        /// </summary>
        public string checkstatus(string servername,string databasename, string backuppath, string bkptype, ref string recoverymodel)
        {


            // Buffers for this decision: sval1 to sval4 take the server-side recovery model and
            // the full, differential and log times from Sqlbackup.ini. sval5 takes the set's Count
            // and sval6 the LastBkp mark.
            System.Text.StringBuilder sval1 = new System.Text.StringBuilder(1020);

            System.Text.StringBuilder sval2 = new System.Text.StringBuilder(1020);

            System.Text.StringBuilder sval3 = new System.Text.StringBuilder(1020);

            System.Text.StringBuilder sval4 = new System.Text.StringBuilder(1020);

            System.Text.StringBuilder sval5 = new System.Text.StringBuilder(1020);

            System.Text.StringBuilder sval6 = new System.Text.StringBuilder(1020);

            try
            {
                // The tmp values and sBackuptype are filled from the set's Sqldb.ini by
                // getdbstatus further down.
                string tmpfullbkptime = "";
                string tmpdiffbkptime = "";
                string tmplogbkptime = "";
                string seqno = "";
                string sBackuptype = "";
                string recovery = "";

                string sserver = servername;

                if (servername.Contains("\\") == true)
                {

                    sserver = servername.Replace("\\", " ");
                }

                 // System databases always get a full backup, whatever state has been saved for
                 // them.
                 if (checksystemdb(databasename) == true)
                 {
                     return  "FULLBACKUP";
                 }

                 // A "Failure" mark left by an earlier run is cleared here, so only the next run
                 // is forced to full. The run after that can return to differentials.
                 GetPrivateProfileString(servername + "->" + databasename, "LastBkp", "", sval6, 1020, backuppath + "\\Sqlbackup.ini");

                 // The backup methods write "Failure" to LastBkp after any failed or cancelled
                 // run; the comparison below ignores case.
                 string slastbkp = sval6.ToString();

                 if (slastbkp.ToLower() == "failure")
                 {
                     // Writing "" keeps the key but empties it, so the next call reads "" and no
                     // longer matches. The reset happens before the full backup runs, so if that
                     // backup also fails, it writes the mark again.
                     WritePrivateProfileString(servername +"->" + databasename, "LastBkp", "", backuppath + "\\Sqlbackup.ini");
                     writetrace("Resetting LastBkp to empty for " + databasename, sApploc);
                     return "FULLBACKUP";
                 }
                
                // Without the server-side file there is nothing to compare the set against, so a
                // full backup starts a new set.
                if (File.Exists(backuppath + "\\Sqlbackup.ini") == false)
                {
                    return "FULLBACKUP";
                }


               
                // Instance names such as "HOST\SQL1" are stored under the folder "HOST SQL1". The
                // backslash becomes a space so that each instance is one directory level.
                string statusfile = backuppath + "\\" + sserver + "\\" + databasename + "\\Sqldb.ini";
                
               
                if (File.Exists(statusfile) == false)
                {
                    writetrace("Sqldb.ini doest not exists " + statusfile, sApploc);

                    return "FULLBACKUP";
                    
                }

                


                // A differential needs the base full dump, "[db].dmp", and the ".linc" archive
                // from the same set. If either is gone, the chain cannot continue.
                string dmpfile = backuppath + "\\" + sserver + "\\"  + databasename + "\\" + "[" + databasename + "].dmp";

                // Example: database "sales" on "HOST\SQL1" needs backuppath\HOST
                // SQL1\sales\[sales].dmp.
                if (File.Exists(dmpfile) == false)
                {
                    writetrace("dmpfilefile doest not exists " + dmpfile, sApploc);
                    return "FULLBACKUP";
                }

                string lincpath = backuppath + "\\" + sserver + "\\" + databasename + "\\" + databasename + ".linc";

                if (File.Exists(lincpath) == false)
                {
                    writetrace("lincpath path doest not exists  " + lincpath, sApploc);
                    return "FULLBACKUP";
                }

                // "Count" is the number of backups written into this set. WriteDBdetails raises it
                // by one on every successful write.
                GetPrivateProfileString("Backup", "Count", "", sval5, 1020, backuppath + "\\" + sserver + "\\" + databasename + "\\Sqldb.ini");

                // An absent Count reads as "" and passes both checks below, which leaves the
                // decision to the time comparison.
                seqno = sval5.ToString();
                // From 15 backups in a set onward, a new full backup is forced so that the chain
                // stays short. The string check covers "15" exactly, and the numeric check covers
                // larger or padded values.
                if (seqno == "15") return "FULLBACKUP";

                 if (seqno.Length > 0)
                 {
                     try
                     {
                         // Text that is not a number makes ToInt32 throw. The empty catch lets the
                         // method go on, so the times still decide. Example: a Count of 16 gives a
                         // full backup, while a Count of 14 goes on to the time checks.
                         int iseqq = System.Convert.ToInt32(seqno);
                         if (iseqq >= 15) return "FULLBACKUP";
                     }
                     catch(Exception ex)
                     {
 
                     }
                 }


                 // The values read from Sqlbackup.ini were refreshed from the server by
                 // GetDBdetails at the start of this run. The values from getdbstatus come from
                 // Sqldb.ini, which was written after the last backup this code made.
                 GetPrivateProfileString(servername + "->" + databasename, "Recovery Model", "", sval1, 1020,backuppath + "\\Sqlbackup.ini");

                // recoverymodel is handed back before the decision. The caller gets the
                // server-side model on every path that reaches this line, whether the result is
                // full or differential.
                recoverymodel = sval1.ToString();


                GetPrivateProfileString(servername + "->" + databasename, "Full Backup Time", "", sval2, 1020, backuppath + "\\Sqlbackup.ini");
                GetPrivateProfileString(servername + "->" + databasename, "Diff Backup Time", "", sval3, 1020, backuppath + "\\Sqlbackup.ini");
                GetPrivateProfileString(servername + "->" + databasename, "Log Backup Time", "", sval4, 1020, backuppath + "\\Sqlbackup.ini");

                // getdbstatus reads the set's own Sqldb.ini into the tmp values and the stored
                // schedule type into sBackuptype. It catches its own exceptions, so missing values
                // arrive here as empty strings.
                getdbstatus(servername, databasename, backuppath, ref recovery, ref tmpfullbkptime, ref tmpdiffbkptime, ref tmplogbkptime, ref sBackuptype);
              
                
                writetrace("Recovery model for database  "+sval1.ToString(), sApploc);



                // A full-backup time shorter than 3 characters counts as unknown, and so does an
                // empty one. Without a known full backup there is no base for a differential.
                if (sval2.ToString().Length < 3) return "FULLBACKUP";
                // The same three-character floor applies to the set's saved full time. A set whose
                // Sqldb.ini lacks a full time also restarts with a full backup.
                if (tmpfullbkptime.ToString().Length < 3) return "FULLBACKUP";

                // Both sides of each pair are traced before the comparison, so the reason for a
                // forced full backup can be read from SQLtrace.txt.
                writetrace("serfullbkptime  " + sval2.ToString(), sApploc);
                writetrace("tmpfullbkptime  " + tmpfullbkptime, sApploc);
                writetrace("serdiffbkptime  " + sval3.ToString(), sApploc);
                writetrace("tmpdiffbkptime  " + tmpdiffbkptime, sApploc);
                writetrace("serlogbkptime  " + sval4.ToString(), sApploc);
                writetrace("tmplogbkptime  " + tmplogbkptime, sApploc);

                // All four values must match. A match means no backup by any other tool has run
                // since this set was written. A new full, differential or log backup elsewhere
                // would change the base, so any difference forces a full backup.
                if ((sval1.ToString() == recovery) &&(sval2.ToString() == tmpfullbkptime) && (sval3.ToString() == tmpdiffbkptime) && (sval4.ToString() == tmplogbkptime))
                {
                    // The schedule type must also be the same as the type stored for the set. A
                    // set started under one schedule type is not continued under another.
                    if (sBackuptype.ToLower() == bkptype.ToLower())
                    {
                        writetrace("Selected inc/diff backup for database " + databasename, sApploc);
                        // SQLDBbackup treats any result other than "FULLBACKUP" as a non-full
                        // backup. It then picks a differential or a log backup from the schedule
                        // type.
                        return "INCREMENTALDIFF";
                    }

                    writetrace("Selected Full backup for database " + databasename, sApploc);
                    // The times match but the schedule type changed, for example a set made under
                    // "diff" and a run under "inc". The set is restarted.
                    return "FULLBACKUP";
                        

                }
               
                writetrace("Selected Full backup for database " + databasename, sApploc);

                return "FULLBACKUP";
            }
            catch (Exception ex)
            {
                // Fallback if exception occurs
               return "FULLBACKUP";
            }
            
        }


        /// <summary>
        /// Starts the tool and polls once a second until it exits. Each poll also checks the cancel
        /// file. On cancel, nchkcancel is set and the process is killed. Callers read nchkcancel to
        /// tell a cancel from a failure.
        /// </summary>
        public void ExecuteShellforSQLExchange(string executablepath, string cmdlineargs)
        {
            try
            {
                // cmdlineargs is passed to the tool unchanged, and callers quote each part
                // themselves. Most callers pass only the quoted path of SQLcmd.txt.
                System.Diagnostics.ProcessStartInfo cmdstart = new System.Diagnostics.ProcessStartInfo(executablepath, cmdlineargs);
                // UseShellExecute must be false for standard output to be redirected and for
                // CreateNoWindow to apply.
                cmdstart.UseShellExecute = false;
                cmdstart.ErrorDialog = false;
                cmdstart.CreateNoWindow = true;
                // Standard output is redirected and read in the background (its lines are not
                // used), so that output larger than the pipe buffer does not block the tool.
                cmdstart.RedirectStandardOutput = true;
                
                // Process.Start throws when the executable is missing. The outer catch then
                // returns at once, and the caller, finding no dump, reports a failure.
                System.Diagnostics.Process sqlprocess = System.Diagnostics.Process.Start(cmdstart);
                // Must come after Start. It begins the background read; no OutputDataReceived
                // handler is attached, so each line is read and dropped.
                sqlprocess.BeginOutputReadLine();

                writetrace("shell execute ::" + executablepath, sApploc);



                do
                {
                    // The one-second wait comes before each check. Even a tool that exits at once
                    // keeps the caller for a second, and an exit is noticed up to a second late.
                    Thread.Sleep(1 * 1000);



                    // After a cancel, the loop keeps running until HasExited is true. Calling Kill
                    // again on a process that is already ending throws, and the inner catch
                    // absorbs it.
                    if (Checkforcancel() == true)
                    {
                        try
                        {
                            writetrace("Cancelled by user true",sApploc);
                            // The flag is set before Kill, so it is true even when Kill itself
                            // fails.
                            nchkcancel = true;
                            sqlprocess.Kill();
                        }
                        catch
                        {

                        }

                    }

                } while (sqlprocess.HasExited == false);


            }
            catch (Exception ex)
            {

            }

        }


        /// <summary>
        /// Same polling loop as ExecuteShellforSQLExchange, but a restore is never cancelled. It
        /// always runs until the tool exits.
        /// </summary>
        public void ExecuteShellforSQLExchangerestore(string executablepath, string cmdlineargs)
        {
            try
            {
                System.Diagnostics.ProcessStartInfo cmdstart = new System.Diagnostics.ProcessStartInfo(executablepath, cmdlineargs);
                cmdstart.UseShellExecute = false;
                cmdstart.ErrorDialog = false;
                cmdstart.CreateNoWindow = true;
                cmdstart.RedirectStandardOutput = true;


                System.Diagnostics.Process sqlprocess = System.Diagnostics.Process.Start(cmdstart);
                sqlprocess.BeginOutputReadLine();

                // The argument string is traced in full. Every caller in this class passes only
                // the quoted path of SQLcmd.txt here.
                writetrace("command line from shell execute ::" + cmdlineargs, sApploc);



                // There is no timeout: the caller stays blocked until the tool exits by itself.
                do
                {
                    Thread.Sleep(1 * 1000);

                } while (sqlprocess.HasExited == false);


            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// Massive backup for sql server
        /// </summary>
        /// <param name="servername"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="file_dblist"></param>
        /// <param name="backuppath"></param>

        public void SQLBackup(string servername, string username, string password, string file_dblist,string backuppath)
        {

           
            try
            {
                List<string> lstfile = new List<string>();

                if (File.Exists(file_dblist) == true)
                {
                    string line = "";
                        
                    StreamReader objreader = new StreamReader(file_dblist);
                    if (objreader == null) return;
                    while ((line = objreader.ReadLine()) != null)
                    {
                        lstfile.Add(line);
                    }


                    objreader.Close();

                }
                else
                {
                    return;
                }

            }
          catch (Exception ex)
            {


            }
            
        }


        /// <summary>
        /// Unziping the files
        /// </summary>
        /// <param name="source_directory"></param>
        /// <param name="restorefolder"></param>

        public void unzipfileini(string source_directory, string restorefolder, string filename,ref string filelist)
        {
            try
            {

                writetrace("unzipfileini source_directory" + source_directory, sApploc);
                writetrace("unzipfileini restorefolder" + restorefolder, sApploc);
                writetrace("unzipfileini filename" + filename, sApploc);

               // ZipFile.Read throws if the archive is missing or is not a zip. The outer catch
               // then leaves filelist unchanged, and checkforrestorediff finds no Sqldb.ini and
               // returns false.
               using (ZipFile zip = ZipFile.Read(source_directory))
               {
                    foreach (ZipEntry e in zip)
                   {
                       
                        
                       writetrace("unzipfileini e.FileName" + e.FileName, sApploc);
                       // Names are compared ignoring case, so "sqldb.ini" in the archive matches
                       // "Sqldb.ini". Every matching entry is extracted, not only the first.
                       if (e.FileName.ToLower() == filename.ToLower())
                       {
                           try
                           {
                               // Entries that would land outside the restore folder are skipped
                               // and are not added to filelist. Deleteunzipfiles therefore never
                               // sees them.
                               if (IsEntryInsideFolder(restorefolder, e.FileName) == false)
                               {
                                   writetrace("unzipfileini skipping entry outside restore folder " + e.FileName, sApploc);
                                   continue;
                               }

                               // OverwriteSilently replaces an older copy already in the folder
                               // without prompting or throwing.
                               e.Extract(restorefolder, ExtractExistingFileAction.OverwriteSilently);

                               // filelist grows as "#name1#name2". The leading "#" gives an empty
                               // first part, which Deleteunzipfiles skips.
                               filelist = filelist + "#" + e.FileName;



                           }
                           catch (Exception ex)
                           {

                           }
                       }

                   }

               }

             

            }
            catch (Exception ex)
            {

            }


            
        }

        /// <summary>
        /// Unziping the files
        /// </summary>
        /// <param name="source_directory"></param>
        /// <param name="restorefolder"></param>

        public void unzipfile(string source_directory, string restorefolder,  ref string filelist)
        {
            try
            {
                // The whole archive is extracted, including Sqldb.ini and every differential or
                // log entry it holds.
                using (ZipFile zip = ZipFile.Read(source_directory))
                {


                    writetrace("unzipping the folder " + source_directory, sApploc);
                    foreach (ZipEntry e in zip)
                    {

                        // Each entry has its own try, so one failure does not stop the others. A
                        // failed entry is not added to filelist and so is not deleted later.
                        try
                        {

                              writetrace("unzipping the file " + e.FileName, sApploc);
                            // Same containment rule as in unzipfileini. One bad entry is skipped
                            // and the rest of the archive is still extracted.
                            if (IsEntryInsideFolder(restorefolder, e.FileName) == false)
                            {
                                writetrace("skipping entry outside restore folder " + e.FileName, sApploc);
                                continue;
                            }
                            // Entries keep their stored relative path, so a name such as
                            // "sub\x.dmp" would land in restorefolder\sub. The archives written by
                            // zipfile hold only bare names at the root.
                            e.Extract(restorefolder, ExtractExistingFileAction.OverwriteSilently);
                            
                            // Example: extracting "[sales]_1.dmp" and "Sqldb.ini" appends
                            // "#[sales]_1.dmp#Sqldb.ini" to whatever the caller passed in.
                            filelist = filelist + "#" + e.FileName;

                        }
                        catch (Exception ex)
                        {

                        }

                    }

                }
            }
            catch (Exception ex)
            {

            }


            
        }



        /// <summary>
        /// Returns true only when the entry resolves to a path inside the folder. The base path is
        /// given a trailing separator before the prefix test. Without it, "C:\R" would also match
        /// "C:\RX\a.dmp". Example: folder "C:\R" and entry "..\x.ini" give "C:\x.ini". That path
        /// does not start with "C:\R\", so the result is false.
        /// </summary>
        private static bool IsEntryInsideFolder(string folder, string entryName)
        {
            // An empty folder stands for the current directory, as it does for extraction.
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) == false)
            {
                basePath = basePath + Path.DirectorySeparatorChar;
            }
            // Path.Combine returns entryName alone when it is rooted, for example "D:\x.dmp". An
            // absolute entry therefore resolves outside the base and is rejected. GetFullPath also
            // collapses ".." parts before the prefix test.
            string target = Path.GetFullPath(Path.Combine(basePath, entryName));
            // Windows paths are not case-sensitive, so the comparison ignores case.
            return target.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        public void restoretoorginallocation1(string sServerName, string sUsername, string sPassword, string sDatabase, string sDestPath, string mdfpath, string ldfpath,bool bDiffloc)
        {







        }

        /// <summary>
        /// Restores the full dump or the differential to a new name and location. Both branches use
        /// code "12". "No Recovery" leaves the file number empty, and "Recovery" passes it so the
        /// tool picks "[db]_N.dmp".
        /// </summary>
        public void restorediffdmpdiff(string sServerName, string sUsername, string sPassword, string sDatabase, string sDestPath, string mdfpath, string ldfpath, string fileneumber,string newdbname, string recovery_option,bool bDiffloc)
        {
            try
            {



                // IBCOMMON under the app folder holds the command file and the tool's output,
                // error, status and trace files. The error file name here, SQLErrorAttachFile.txt,
                // is the one Restoredatabase checks after the first step.
                string commonpath = sApploc + "\\IBCOMMON";
                string Output = "SQLOutputLog.txt";
                string File_Status = "SQLAttachStatus.txt";
                string File_err = "SQLErrorAttachFile.txt";
                string Tracepath = "SQLAttachTraceFile.txt";

                // The tool is looked for next to this assembly, not in the app folder named by
                // IBLocalAppPath.txt.
                string exepath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\id_sqlbackup.exe";
                writetrace("Restore database with  differential to different location::", sApploc);
                if (recovery_option == "No Recovery")
                {

                    string Method = "12";

                    // Built only for the trace, with the password masked. It adds a trailing
                    // backslash inside the quotes to each path, while the command file below gets
                    // the paths as passed.
                    string cmdargs = '"' + Method + '"' + " " + '"' + sServerName + '"' + " " + '"' + '[' + sDatabase + ']' + '"' + " " + '"' + sUsername + '"' + " " + '"' + "*******" + '"' + " " + '"' + sDestPath + '\\' + '"' + " " + '"' + commonpath + '"' + " " + '"' + Output + '"' + " " + '"' + File_err + '"' + " " + '"' + File_Status + '"' + " " + '"' + Tracepath + '"' + " " + '"' + newdbname + '"' + " " + '"' + mdfpath + '\\' + '"' + " " + '"' + ldfpath + '\\' + '"' + " " + '"' + '"' + " " + '"' + "No Recovery" + '"';

                    // A stale command file is removed first. If the delete fails, the StreamWriter
                    // below still truncates the file, because it opens it without append.
                    if (System.IO.File.Exists(sApploc + "\\IBCOMMON\\SQLcmd.txt") == true)
                    {
                        try
                        {
                            System.IO.File.Delete(sApploc + "\\IBCOMMON\\SQLcmd.txt");
                        }
                        catch (Exception ex)
                        {

                        }
                    }


                    // Opens the file for overwrite. IBCOMMON must exist; if it does not, the
                    // constructor throws and the outer catch ends the restore without running the
                    // tool.
                    System.IO.StreamWriter scommandwriter = new System.IO.StreamWriter(sApploc + "\\IBCOMMON\\SQLcmd.txt");
                    if (scommandwriter == null) return;

                    writetrace("Entered restore diff dmp", sApploc);
                    // After the four log names come the new name, the data path, the log path, the
                    // file number (empty for the full dump), the recovery option, the debug option
                    // and a closing empty line. The tool reads by position, so the "Recovery"
                    // branch below keeps the same layout.
                    scommandwriter.WriteLine(Method);
                    scommandwriter.WriteLine(sServerName);
                    scommandwriter.WriteLine("[" + sDatabase + "]");
                    scommandwriter.WriteLine(sUsername);
                    scommandwriter.WriteLine(sPassword);
                    scommandwriter.WriteLine(sDestPath);
                    scommandwriter.WriteLine(commonpath);
                    scommandwriter.WriteLine(Output);
                    scommandwriter.WriteLine(File_err);
                    scommandwriter.WriteLine(File_Status);
                    scommandwriter.WriteLine(Tracepath);
                    scommandwriter.WriteLine(newdbname);
                    scommandwriter.WriteLine(mdfpath);
                    scommandwriter.WriteLine(ldfpath);
                    scommandwriter.WriteLine("");
                    scommandwriter.WriteLine("No Recovery");
                    scommandwriter.WriteLine("No Debug");
                    scommandwriter.WriteLine("");
                    scommandwriter.Close();
                    writetrace("Entered restore diff dmp" + cmdargs, sApploc);

                    string cmdlinepath1 = '"' + sApploc + "\\IBCOMMON\\SQLcmd.txt" + '"';
                 
                     writetrace("Restoredatabase commands  ::" + cmdlinepath1, sApploc);
                    // Blocks until the tool exits. Restoredatabase then looks for
                    // SQLErrorAttachFile.txt to decide the next step.
                    ExecuteShellforSQLExchangerestore(exepath, cmdlinepath1);

                }
                else
                {

                    string Method = "12";

                     string cmdargs = '"' + Method + '"' + " " + '"' + sServerName + '"' + " " + '"' + '[' + sDatabase + ']' + '"' + " " + '"' + sUsername + '"' + " " + '"' + "*******" + '"' + " " + '"' + sDestPath + '\\' + '"' + " " + '"' + commonpath + '"' + " " + '"' + Output + '"' + " " + '"' + File_err + '"' + " " + '"' + File_Status + '"' + " " + '"' + Tracepath + '"' + " " + '"' + newdbname + '"' + " " + '"' + mdfpath + '\\' + '"' + " " + '"' + ldfpath + '\\' + '"' + " " + '"' + fileneumber + '"' + " " + '"' + "Recovery" + '"';

                    if (System.IO.File.Exists(sApploc + "\\IBCOMMON\\SQLcmd.txt") == true)
                    {
                        try
                        {
                            System.IO.File.Delete(sApploc + "\\IBCOMMON\\SQLcmd.txt");
                        }
                        catch (Exception ex)
                        {

                        }
                    }


                    System.IO.StreamWriter scommandwriter = new System.IO.StreamWriter(sApploc + "\\IBCOMMON\\SQLcmd.txt");
                    if (scommandwriter == null) return;
                    writetrace("Entered restorediffdmpsmae", sApploc);
                    scommandwriter.WriteLine(Method);
                    scommandwriter.WriteLine(sServerName);
                    scommandwriter.WriteLine("[" + sDatabase + "]");
                    scommandwriter.WriteLine(sUsername);
                    scommandwriter.WriteLine(sPassword);
                    scommandwriter.WriteLine(sDestPath);
                    scommandwriter.WriteLine(commonpath);
                    scommandwriter.WriteLine(Output);
                    scommandwriter.WriteLine(File_err);
                    scommandwriter.WriteLine(File_Status);
                    scommandwriter.WriteLine(Tracepath);
                    scommandwriter.WriteLine(newdbname);
                    scommandwriter.WriteLine(mdfpath);
                    scommandwriter.WriteLine(ldfpath);
                    // File number "1" from Restoredatabase selects "[db]_1.dmp", the only
                    // differential name DoDIffBackup produces.
                    scommandwriter.WriteLine(fileneumber);
                    scommandwriter.WriteLine("Recovery");
                    scommandwriter.WriteLine("No Debug");
                    scommandwriter.WriteLine("");
                    scommandwriter.Close();
                   

                    string cmdlinepath1 = '"' + sApploc + "\\IBCOMMON\\SQLcmd.txt" + '"';
                  
                    writetrace("Restoredatabase commands  ::" + cmdargs, sApploc);
                     writetrace("Restoredatabase commands  ::" + cmdlinepath1, sApploc);

                    ExecuteShellforSQLExchangerestore(exepath, cmdlinepath1);

                }

            }
            catch (Exception ex)
            {


            }
        }


        /// <summary>
        /// Same as restorediffdmpdiff with code "9", for the original location. The data and log
        /// paths are passed as given.
        /// </summary>
        public void restorediffdmpsame(string sServerName, string sUsername, string sPassword, string sDatabase, string sDestPath, string mdfpath, string ldfpath, string fileneumber,string newdbname, string recovery_option,bool bDiffloc)
        {
            try
            {

                writetrace("Restore database with  differential to original location::", sApploc);


                string commonpath = sApploc + "\\IBCOMMON";
                string Output = "SQLOutputLog.txt";
                string File_Status = "SQLAttachStatus.txt";
                string File_err = "SQLErrorAttachFile.txt";
                string Tracepath = "SQLAttachTraceFile.txt";

                string exepath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\id_sqlbackup.exe";

                if (recovery_option == "No Recovery")
                {

                    string Method = "9";

                    // Trace-only copy with the password masked. Unlike the new-location variant,
                    // the data and log paths get no extra trailing backslash here.
                    string cmdargs = '"' + Method + '"' + " " + '"' + sServerName + '"' + " " + '"' + '[' + sDatabase + ']' + '"' + " " + '"' + sUsername + '"' + " " + '"' + "******" + '"' + " " + '"' + sDestPath + '\\' + '"' + " " + '"' + commonpath + '"' + " " + '"' + Output + '"' + " " + '"' + File_err + '"' + " " + '"' + File_Status + '"' + " " + '"' + Tracepath + '"' + " " + '"' + newdbname + '"' + " " + '"' + mdfpath + '"' + " " + '"' + ldfpath + '"' + " " + '"' + '"' + " " + '"' + "No Recovery" + '"';

                    // Only this quoted path is passed to the tool, which reads the arguments from
                    // the file.
                    string cmdlinepath = '"' + sApploc + "\\IBCOMMON\\SQLcmd.txt" + '"';

                    if (System.IO.File.Exists(sApploc + "\\IBCOMMON\\SQLcmd.txt") == true)
                    {
                        try
                        {
                            System.IO.File.Delete(sApploc + "\\IBCOMMON\\SQLcmd.txt");
                        }
                        catch (Exception ex)
                        {

                        }
                    }


                    // Opened without append, so it replaces any file the delete above could not
                    // remove.
                    System.IO.StreamWriter scommandwriter = new System.IO.StreamWriter(sApploc + "\\IBCOMMON\\SQLcmd.txt");
                    if (scommandwriter == null) return;

                    writetrace("Entered restorediffdmpsmae", sApploc);
                    scommandwriter.WriteLine(Method);
                    scommandwriter.WriteLine(sServerName);
                    scommandwriter.WriteLine("[" + sDatabase + "]");
                    scommandwriter.WriteLine(sUsername);
                    scommandwriter.WriteLine(sPassword);
                    scommandwriter.WriteLine(sDestPath);
                    scommandwriter.WriteLine(commonpath);
                    scommandwriter.WriteLine(Output);
                    scommandwriter.WriteLine(File_err);
                    scommandwriter.WriteLine(File_Status);
                    scommandwriter.WriteLine(Tracepath);
                    // Restoredatabase passes newdbname bare on this path, without the brackets the
                    // new-location path adds.
                    scommandwriter.WriteLine(newdbname);
                    scommandwriter.WriteLine(mdfpath );
                    scommandwriter.WriteLine(ldfpath );
                    scommandwriter.WriteLine("");
                    scommandwriter.WriteLine("No Recovery");
                    scommandwriter.WriteLine("No Debug");
                    scommandwriter.WriteLine("");
                    scommandwriter.Close();
               
                    writetrace("Restoredatabase commands  ::" + cmdargs, sApploc);
                    writetrace("Restoredatabase commands  ::" + cmdlinepath, sApploc);
                    ExecuteShellforSQLExchangerestore(exepath, cmdlinepath);

                }
                else
                {

                    string Method = "9";

                   string  cmdargs = '"' + Method + '"' + " " + '"' + sServerName + '"' + " " + '"' + '[' + sDatabase + ']' + '"' + " " + '"' + sUsername + '"' + " " + '"' + "*********" + '"' + " " + '"' + sDestPath + '\\' + '"' + " " + '"' + commonpath + '"' + " " + '"' + Output + '"' + " " + '"' + File_err + '"' + " " + '"' + File_Status + '"' + " " + '"' + Tracepath + '"' + " " + '"' + newdbname + '"' + " " + '"' + mdfpath + '"' + " " + '"' + ldfpath + '"' + " " + '"' + fileneumber + '"' + " " + '"' + "Recovery" + '"';

                    if (System.IO.File.Exists(sApploc + "\\IBCOMMON\\SQLcmd.txt") == true)
                    {
                        try
                        {
                            System.IO.File.Delete(sApploc + "\\IBCOMMON\\SQLcmd.txt");
                        }
                        catch (Exception ex)
                        {

                        }
                    }


                    System.IO.StreamWriter scommandwriter = new System.IO.StreamWriter(sApploc + "\\IBCOMMON\\SQLcmd.txt");
                    if (scommandwriter == null) return;

                    scommandwriter.WriteLine(Method);
                    scommandwriter.WriteLine(sServerName);
                    scommandwriter.WriteLine("[" + sDatabase + "]");
                    scommandwriter.WriteLine(sUsername);
                    scommandwriter.WriteLine(sPassword);
                    scommandwriter.WriteLine(sDestPath);
                    scommandwriter.WriteLine(commonpath);
                    scommandwriter.WriteLine(Output);
                    scommandwriter.WriteLine(File_err);
                    scommandwriter.WriteLine(File_Status);
                    scommandwriter.WriteLine(Tracepath);
                    scommandwriter.WriteLine(newdbname);
                    scommandwriter.WriteLine(mdfpath );
                    scommandwriter.WriteLine(ldfpath);
                    // fileneumber is "1" from Restoredatabase here, so the Recovery step applies
                    // "[db]_1.dmp".
                    scommandwriter.WriteLine(fileneumber);
                    scommandwriter.WriteLine("Recovery");
                    scommandwriter.WriteLine("No Debug");
                    scommandwriter.WriteLine("");
                    scommandwriter.Close();
                 

                    string cmdlinepath1 = '"' + sApploc + "\\IBCOMMON\\SQLcmd.txt" + '"';
                    writetrace("Restoredatabase commands  ::" + cmdargs, sApploc);
                    writetrace("Restoredatabase commands  ::" + cmdlinepath1, sApploc);

                     ExecuteShellforSQLExchangerestore(exepath, cmdlinepath1);

                }

            }
            catch (Exception ex)
            {


            }
        }



        public void restorediffdmp1(string sServerName, string sUsername, string sPassword, string sDatabase, string sDestPath, string mdfpath, string ldfpath, string fileneumber, string recovery_option,bool bDiffloc)
        {

          
        }

        /// <summary>
        /// Log restore with code "15". In this command file the data and log paths come before the
        /// new name, and there is no debug line. The order differs from the dump restores.
        /// </summary>
        public void restorelogdmpsame(string sServerName, string sUsername, string sPassword, string sDatabase, string sDestPath, string mdfpath, string ldfpath, string fileneumber, string newdbname, string recovery_option,bool bDiffloc)
        {
            try
            {


                
                string commonpath = sApploc + "\\IBCOMMON";
                string Output = "SQLOutputLog.txt";
                string File_Status = "SQLAttachStatus.txt";
                string File_err = "SQLErrorAttachFile.txt";
                string Tracepath = "SQLAttachTraceFile.txt";

                string exepath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\id_sqlbackup.exe";
                writetrace("Restore database with Logs to original location::", sApploc);

                if (recovery_option == "No Recovery")
                {
                    // No masked argument string is built for the log restores. The trace gets only
                    // the command-file path, and only on the Recovery branch.
                    string Method = "15";

                    if (System.IO.File.Exists(sApploc + "\\IBCOMMON\\SQLcmd.txt") == true)
                    {
                        try
                        {
                            System.IO.File.Delete(sApploc + "\\IBCOMMON\\SQLcmd.txt");
                        }
                        catch (Exception ex)
                        {

                        }
                    }


                    System.IO.StreamWriter scommandwriter = new System.IO.StreamWriter(sApploc + "\\IBCOMMON\\SQLcmd.txt");
                    if (scommandwriter == null) return;
                    writetrace("Entered restorediffdmpsmae", sApploc);
                    scommandwriter.WriteLine(Method);
                    scommandwriter.WriteLine(sServerName);
                    scommandwriter.WriteLine("[" + sDatabase + "]");
                    scommandwriter.WriteLine(sUsername);
                    scommandwriter.WriteLine(sPassword);
                    scommandwriter.WriteLine(sDestPath);
                    scommandwriter.WriteLine(commonpath);
                    scommandwriter.WriteLine(Output);
                    scommandwriter.WriteLine(File_err);
                    scommandwriter.WriteLine(File_Status);
                    scommandwriter.WriteLine(Tracepath);
                    scommandwriter.WriteLine( mdfpath );
                    scommandwriter.WriteLine(ldfpath );
                    scommandwriter.WriteLine(newdbname);
                    scommandwriter.WriteLine(fileneumber);
                    scommandwriter.WriteLine("No Recovery");
                    scommandwriter.WriteLine("");
                        scommandwriter.Close();

                    string cmdlinepath1 = '"' + sApploc + "\\IBCOMMON\\SQLcmd.txt" + '"';
                    // Runs through the launcher without a cancel check, like the other restores.
                    ExecuteShellforSQLExchangerestore(exepath, cmdlinepath1);

                }
                else
                {
                    string Method = "15";

                    if (System.IO.File.Exists(sApploc + "\\IBCOMMON\\SQLcmd.txt") == true)
                    {
                        try
                        {
                            System.IO.File.Delete(sApploc + "\\IBCOMMON\\SQLcmd.txt");
                        }
                        catch (Exception ex)
                        {

                        }
                    }


                    System.IO.StreamWriter scommandwriter = new System.IO.StreamWriter(sApploc + "\\IBCOMMON\\SQLcmd.txt");
                    if (scommandwriter == null) return;
                    writetrace("Entered restorediffdmpsmae", sApploc);
                    scommandwriter.WriteLine(Method);
                    scommandwriter.WriteLine(sServerName);
                    scommandwriter.WriteLine("[" + sDatabase + "]");
                    scommandwriter.WriteLine(sUsername);
                    scommandwriter.WriteLine(sPassword);
                    scommandwriter.WriteLine(sDestPath);
                    scommandwriter.WriteLine(commonpath);
                    scommandwriter.WriteLine(Output);
                    scommandwriter.WriteLine(File_err);
                    scommandwriter.WriteLine(File_Status);
                    scommandwriter.WriteLine(Tracepath);
                    scommandwriter.WriteLine(mdfpath);
                    scommandwriter.WriteLine(ldfpath );
                    scommandwriter.WriteLine(newdbname);
                    scommandwriter.WriteLine(fileneumber);
                    scommandwriter.WriteLine("Recovery");
                    scommandwriter.WriteLine("");
                    scommandwriter.Close();

                    string cmdlinepath1 = '"' + sApploc + "\\IBCOMMON\\SQLcmd.txt" + '"';
                    writetrace("Restoredatabase commands  ::" + cmdlinepath1, sApploc);
                    ExecuteShellforSQLExchangerestore(exepath, cmdlinepath1);
                }

            }
            catch (Exception ex)
            {


            }
        }


        /// <summary>
        /// Log restore with code "16", for a new location. The line order is the same as in
        /// restorelogdmpsame.
        /// </summary>
        public void restorelogdmpdiff(string sServerName, string sUsername, string sPassword, string sDatabase, string sDestPath, string mdfpath, string ldfpath, string fileneumber, string newdbname, string recovery_option,bool bDiffloc)
        {
            try
            {


                
                string commonpath = sApploc + "\\IBCOMMON";
                string Output = "SQLOutputLog.txt";
                string File_Status = "SQLAttachStatus.txt";
                string File_err = "SQLErrorAttachFile.txt";
                string Tracepath = "SQLAttachTraceFile.txt";

                string exepath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\id_sqlbackup.exe";
                writetrace("Restore database with Logs to different location::", sApploc);

                if (recovery_option == "No Recovery")
                {
                    // Same command-file layout as code "15"; only the method code and the trace
                    // label differ.
                    string Method = "16";

                    if (System.IO.File.Exists(sApploc + "\\IBCOMMON\\SQLcmd.txt") == true)
                    {
                        try
                        {
                            System.IO.File.Delete(sApploc + "\\IBCOMMON\\SQLcmd.txt");
                        }
                        catch (Exception ex)
                        {

                        }
                    }


                    System.IO.StreamWriter scommandwriter = new System.IO.StreamWriter(sApploc + "\\IBCOMMON\\SQLcmd.txt");
                    if (scommandwriter == null) return;
                    writetrace("Entered restorediffdmpsmae", sApploc);
                    scommandwriter.WriteLine(Method);
                    scommandwriter.WriteLine(sServerName);
                    scommandwriter.WriteLine("[" + sDatabase + "]");
                    scommandwriter.WriteLine(sUsername);
                    scommandwriter.WriteLine(sPassword);
                    scommandwriter.WriteLine(sDestPath);
                    scommandwriter.WriteLine(commonpath);
                    scommandwriter.WriteLine(Output);
                    scommandwriter.WriteLine(File_err);
                    scommandwriter.WriteLine(File_Status);
                    scommandwriter.WriteLine(Tracepath);
                    scommandwriter.WriteLine(mdfpath);
                    scommandwriter.WriteLine(ldfpath);
                    scommandwriter.WriteLine(newdbname);
                    scommandwriter.WriteLine(fileneumber);
                    scommandwriter.WriteLine("No Recovery");
                    scommandwriter.WriteLine("");
                    scommandwriter.Close();

                    string cmdlinepath1 = '"' + sApploc + "\\IBCOMMON\\SQLcmd.txt" + '"';
                    writetrace("Restoredatabase commands  ::" + cmdlinepath1, sApploc);
                    ExecuteShellforSQLExchangerestore(exepath,cmdlinepath1);

                }
                else
                {
                    string Method = "16";

                    if (System.IO.File.Exists(sApploc + "\\IBCOMMON\\SQLcmd.txt") == true)
                    {
                        try
                        {
                            System.IO.File.Delete(sApploc + "\\IBCOMMON\\SQLcmd.txt");
                        }
                        catch (Exception ex)
                        {

                        }
                    }


                    System.IO.StreamWriter scommandwriter = new System.IO.StreamWriter(sApploc + "\\IBCOMMON\\SQLcmd.txt");
                    if (scommandwriter == null) return;
                    writetrace("Entered restorediffdmpsmae", sApploc);
                    scommandwriter.WriteLine(Method);
                    scommandwriter.WriteLine(sServerName);
                    scommandwriter.WriteLine("[" + sDatabase + "]");
                    scommandwriter.WriteLine(sUsername);
                    scommandwriter.WriteLine(sPassword);
                    scommandwriter.WriteLine(sDestPath);
                    scommandwriter.WriteLine(commonpath);
                    scommandwriter.WriteLine(Output);
                    scommandwriter.WriteLine(File_err);
                    scommandwriter.WriteLine(File_Status);
                    scommandwriter.WriteLine(Tracepath);
                    scommandwriter.WriteLine(mdfpath);
                    scommandwriter.WriteLine(ldfpath);
                    scommandwriter.WriteLine(newdbname);
                    scommandwriter.WriteLine(fileneumber);
                    scommandwriter.WriteLine("Recovery");
                    scommandwriter.WriteLine("");
                    scommandwriter.Close();

                    string cmdlinepath1 = '"' + sApploc + "\\IBCOMMON\\SQLcmd.txt" + '"';
                    writetrace("Restoredatabase commands  ::" + cmdlinepath1, sApploc);
                    ExecuteShellforSQLExchangerestore(exepath, cmdlinepath1);
                }

            }
            catch (Exception ex)
            {


            }
        }




        public void restorelogdmp1(string sServerName, string sUsername, string sPassword, string sDatabase, string sDestPath, string mdfpath, string ldfpath, string fileneumber, string recovery_option,bool bDiffloc)
        {

            
        }

        public void restorefullbackup1(string sServerName, string sUsername, string sPassword, string sDatabase, string sDestPath, string mdfpath, string ldfpath, string fileneumber, string recovery_option,bool bDiffloc)
        {

          

        }

        /// <summary>
        /// Returns true when the set archive has no ".dmp" entry, and also when the archive is
        /// missing or unreadable. Either way the caller restores a full backup.
        /// </summary>
        public bool checkforfullbkprestore(string backuppath, string database)
        {

            bool bret = true;

            try
            {


                // Example: backuppath "D:\B\HOST SQL1" and "sales" give D:\B\HOST
                // SQL1\sales\sales.linc, the archive that DoFullBackup and DoDIffBackup write.
                string source_zipfolder = backuppath + "\\" + database + "\\" + database + ".linc";

                if (System.IO.File.Exists(source_zipfolder) == true)
                {

                    using (ZipFile zip = ZipFile.Read(source_zipfolder))
                    {

                        foreach (ZipEntry e in zip)
                        {



                            writetrace("checking for fullbkprestore" + e.FileName, sApploc);

                            // A name must be longer than 4 characters before its last 4 are taken
                            // as the extension. "x.dmp" is checked, and ".dmp" alone is not.
                            if (e.FileName.Length > 4)
                            {
                                // Example: "[sales]_1.dmp" gives ".dmp" and clears bret.
                                // "Sqldb.ini" gives ".ini" and "[sales]_2.log" gives ".log", and
                                // both leave bret as it is.
                                string fileextension = e.FileName.Substring(e.FileName.Length - 4);

                                writetrace("checking for fullbkprestore extennsion" + fileextension, sApploc);

                                if (fileextension.ToLower() == ".dmp")
                                {
                                    writetrace("Incremental dmp present" + fileextension, sApploc);
                                    // No break: the remaining entries are still visited, but once
                                    // any dump is seen the result stays false.
                                    bret = false;
                                }

                            }




                        }

                    }
                }
            }
            catch (Exception ex)
            {

            }


            return bret;
         
        }

        public void restoredmptooriginal(string servername, string username, string password, string database, string destinationpath, string mdfpath, string ldfpath,bool bDiffloc)
        {

        }

        /// <summary>
        /// Force delete a directory.
        /// </summary>
        /// <param name="path">Path to delete.</param>
        /// <remarks>
        /// Clears the read-only, hidden and archive attributes of files and directories
        /// before deleting.
        /// </remarks>
        public static void ForceDeleteDirectory(string path)
        {
            try
            {
                // For a path that does not exist, setting Attributes below throws, and the outer
                // catch returns quietly.
                var root = new DirectoryInfo(path);

                // An explicit stack walks the tree depth-first without recursion, so a deep folder
                // tree does not use up the call stack.
                Stack<System.IO.DirectoryInfo> dirstodelete = new Stack<System.IO.DirectoryInfo>();
               
                dirstodelete.Push(root);

                while (dirstodelete.Count > 0)
                {
                    
                    var dir = dirstodelete.Pop();
                    // Clears the blocking attributes on each folder before its contents are
                    // handled, so the recursive delete at the end is not stopped by a read-only
                    // folder.
                    dir.Attributes = dir.Attributes & ~(FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.Archive);
                    
                    // Subfolders are only queued here. The loop deletes files, and folders are
                    // left for root.Delete.
                    foreach (var d in dir.GetDirectories())
                    {
                        dirstodelete.Push(d);
                        
                    }
                    foreach (var file in dir.GetFiles())
                    {
                        file.Attributes = file.Attributes & ~(FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.Archive);
                        try
                        {
                            // A locked file is skipped. root.Delete then fails as well, and
                            // DeleteBackupsetfolder sees the folder still present and tries again.
                            file.Delete();
                        }
                        catch { }
                        
                    }
                }
                try
                {
                    // The recursive delete runs last, after every attribute that could block it
                    // has been cleared.
                    root.Delete(true);
                }
                catch { }

            }
            catch { }
        }


        /// <summary>
        /// Paths of 3 characters or fewer, such as "C:\", are never deleted. Up to 7 attempts are
        /// made, each after a one-second wait, so that files briefly locked by the tool or the zip
        /// step can be released.
        /// </summary>
        public static void DeleteBackupsetfolder(string Folderpath)
        {
            try
            {

                // Example: "C:\" has length 3 and returns at once, while "C:\B" goes on. A null
                // path throws on Length, and the outer catch absorbs it.
                if (Folderpath.Length <= 3) return;
                if (Directory.Exists(Folderpath) == false)
                {
                    return;

                }


                int count = 0;
                while (true)
                {
                    try
                    {
                        // count rises only when the folder survives a pass or a pass throws. The
                        // loop gives up after 7 failed passes, roughly 7 seconds plus delete time.
                        if (count >= 7) break;
                        // The wait comes before each attempt, including the first, so even an
                        // immediate success costs a second.
                        System.Threading.Thread.Sleep(1000);
                        ForceDeleteDirectory(Folderpath);


                        // Success is judged by the folder being gone, since ForceDeleteDirectory
                        // reports nothing.
                        if (Directory.Exists(Folderpath) == true)
                        {
                            count++;
                        }
                        else
                        {
                            break;
                        }



                    }
                    catch
                    {
                        count++;
                    }


                }



            }
            catch
            {


            }

        }
        

        /// <summary>
        /// Restores the full dump alone with Recovery. The code is "2" for the original name and
        /// location. The code is "5" for a new name, with the data and log folders.
        /// </summary>
        public void restoredmpdatabase(string sServerName, string sUsername, string sPassword, string sDatabase, string sDestPath, string mdfpath, string ldfpath, string newdbname,bool bDiffloc)
        {

            try
            {


             

                string commonpath = sApploc + "\\IBCOMMON";
                string Output = "SQLOutputLog.txt";
                string File_Status = "SQLAttachStatus.txt";
                string File_err = "SQLErrorAttachFile.txt";
                string Tracepath = "SQLAttachTraceFile.txt";
                writetrace("Entered restoredmpdatabase", sApploc);

                // Finding the full path of the database name.
                if (System.IO.Directory.Exists(sDestPath + "\\" + sDatabase))
                {
                    // When the destination holds a subfolder named after the database, the dump is
                    // taken from there. Example: "D:\B\HOST SQL1" with a "sales" subfolder becomes
                    // "D:\B\HOST SQL1\sales\".
                    sDestPath = sDestPath + "\\" + sDatabase + "\\";
                }
                else
                {
                    // Otherwise the destination itself is the dump folder, with a trailing
                    // backslash added.
                    sDestPath = sDestPath + "\\";
                }

                string exepath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\id_sqlbackup.exe";
                writetrace("Entered restoredmpdatabase exepath" +exepath, sApploc);
                writetrace("Entered reading from text file", sApploc);

              
                    // Unlike the differential restores, no earlier command file is deleted first.
                    // The StreamWriter opens without append and truncates it.
                    if (bDiffloc == false)
                    {
                        System.IO.StreamWriter scommandwriter = new System.IO.StreamWriter(sApploc + "\\IBCOMMON\\SQLcmd.txt");
                        if (scommandwriter == null) return;
                       

                        writetrace("Entered restoredmpdatabase false", sApploc);

                        string Method = "2";

                        scommandwriter.WriteLine(Method);
                        scommandwriter.WriteLine(sServerName);
                        scommandwriter.WriteLine("[" + sDatabase + "]");
                        scommandwriter.WriteLine(sUsername);
                        scommandwriter.WriteLine(sPassword);
                        scommandwriter.WriteLine(sDestPath  );
                        scommandwriter.WriteLine(commonpath);
                        scommandwriter.WriteLine(Output);
                        scommandwriter.WriteLine(File_err);
                        scommandwriter.WriteLine(File_Status);
                        scommandwriter.WriteLine(Tracepath);
                        // All four optional fields are empty: no new name, data path, log path or
                        // file number. The tool gets only the dump folder and restores under the
                        // original name.
                        scommandwriter.WriteLine("");
                        scommandwriter.WriteLine("");
                        scommandwriter.WriteLine("");
                        scommandwriter.WriteLine("");
                        scommandwriter.WriteLine("Recovery");
                        scommandwriter.WriteLine("No Debug");
                        scommandwriter.WriteLine("");

                        scommandwriter.Close();
                        string cmdlinepath = '"' + sApploc + "\\IBCOMMON\\SQLcmd.txt" +'"';
                        // Trace-only copy with the password masked. It adds another backslash
                        // after sDestPath, which already ends in one.
                        string cmdargs = '"'+Method +'"'+" "+'"' +sServerName +'"'+ " " + '"' + "[" + sDatabase + "]"+'"' + " " +'"'+ sUsername +'"' + " " + '"' + "********"+'"' + " " +'"'+ sDestPath + "\\" + '"' + " " + '"' + commonpath +'"' + " " +'"'+ Output +'"'+ " " + '"' + File_err +'"' + " " + '"' + File_Status+'"' + " " + '"' + Tracepath+'"' + " " + '"' +'"' + " " + '"' + '"' + " " + '"' + '"' + " " + '"' + '"' + " " + '"' + "Recovery"+'"';


                      
                       writetrace("Restoring the Single dmp to original location cmd " + cmdargs, sApploc);
                       writetrace("Restoring the Single dmp to original location ", sApploc);
                       writetrace("Restoring the Single dmp to original location cmd " + cmdlinepath, sApploc);
                        ExecuteShellforSQLExchangerestore(exepath, cmdlinepath);

                    }
                    else if (bDiffloc == true)
                    {
                        System.IO.StreamWriter scommandwriter = new System.IO.StreamWriter(sApploc + "\\IBCOMMON\\SQLcmd.txt");
                        if (scommandwriter == null) return;

                        string Method = "5";

                        writetrace("Entered restoredmpdatabase true", sApploc);

                        writetrace("Entered restoredmpdatabase false", sApploc);

                        scommandwriter.WriteLine(Method);
                        scommandwriter.WriteLine(sServerName);
                        scommandwriter.WriteLine("[" + sDatabase + "]");
                        scommandwriter.WriteLine(sUsername);
                        scommandwriter.WriteLine(sPassword);
                        scommandwriter.WriteLine(sDestPath );
                        scommandwriter.WriteLine(commonpath);
                        scommandwriter.WriteLine(Output);
                        scommandwriter.WriteLine(File_err);
                        scommandwriter.WriteLine(File_Status );
                        scommandwriter.WriteLine(Tracepath );
                        // The new name is bracketed here. Restoredatabase passes newdb bare to
                        // this method but already bracketed to restorediffdmpdiff, so both reach
                        // the tool in brackets.
                        scommandwriter.WriteLine("[" + newdbname + "]");
                        // mdfpath and ldfpath arrive from Restoredatabase with a trailing
                        // backslash when they have at least two characters.
                        scommandwriter.WriteLine(mdfpath );
                        scommandwriter.WriteLine(ldfpath );
                        scommandwriter.WriteLine("");
                        scommandwriter.WriteLine("Recovery");
                        scommandwriter.WriteLine("No Debug");
                        scommandwriter.WriteLine("");
                        scommandwriter.Close();
                        // Create the command line parameters
                        string cmdlinepath = '"' + sApploc + "\\IBCOMMON\\SQLcmd.txt" +'"';
                       
                        string cmdargs = '"'+Method +'"' + " " + '"' + sServerName +'"'+ " " + '"' + "[" + sDatabase + "]" + '"' + " " + '"' + sUsername + '"' + " " + '"' + "******" +'"' + " " +'"'+ sDestPath + "\\" + '"' + " " +'"' + commonpath +'"'+ " " + '"' + Output +'"' +" " +'"'+ File_err +'"'+ " " + '"' + File_Status + '"'+" " +'"'+ Tracepath + '"'  + " " + '"' + "[" + newdbname+ "]" + '"' + " " + '"' +  mdfpath + "\\"+'"' + " " + '"' + ldfpath + "\\" +'"' + " " + '"' + '"' + " " +'"'+ "Recovery" + '"';
                       writetrace("Restoring the Single dmp to original location cmd " + cmdargs, sApploc);
                        writetrace("Restoring the Single dmp to original location cmd " + cmdlinepath, sApploc);
                        ExecuteShellforSQLExchangerestore(exepath, cmdlinepath);

                    }

             


            }

            catch (Exception ex)
            {
              


            }


        }

        /// <summary>
        /// Remove files after the backup
        /// </summary>
        /// <param name="destinationfolder"></param>
        /// <param name="filelist"></param>

       public void Deleteunzipfiles(string destinationfolder,string filelist)
       {

           // Deletes each file named in the "#"-separated list. Sqldb.ini is kept. Empty names and
           // files that are already gone are skipped, and a failed delete is tried once more.
           try
           {

               // Example: "#[sales]_1.dmp#Sqldb.ini" splits into "", "[sales]_1.dmp" and
               // "Sqldb.ini", and only the dump is deleted. "#" has no special meaning in a
               // regular expression, so Split cuts at each literal "#".
               string[] plist = Regex.Split(filelist, "#");
           if (plist.Length > 0)
           {
               for (int i = 0; i < plist.Length; i++)
               {

                   if (plist[i] == "") continue;
                   // Compared ignoring case, the same way unzipfileini matches names.
                   if (plist[i].ToLower() == "sqldb.ini" ) continue;

                   // Names are joined to destinationfolder as stored, so they must be the relative
                   // names the extractors added to the list.
                   if (System.IO.File.Exists(destinationfolder + "\\" + plist[i])==false) continue;
                   try
                   {
                       System.IO.File.Delete(destinationfolder + "\\" + plist[i]);
                   }
                   catch (Exception ex)
                   {

                      
                       try
                       {
                           // The second attempt follows at once, with no wait; only its failure is
                           // traced.
                           System.IO.File.Delete(destinationfolder + "\\" + plist[i]);
                       }
                       catch (Exception ex1)
                       {

                           writetrace("Error in delete file" + ex1.ToString(),sApploc);
                       }
                   }

               }
           }
           }
           catch (Exception ex)
           {

           }

       }


        /// <summary>
        /// Code "18" with no dump or recovery fields. It is used after a failed No Recovery step,
        /// to bring the database out of the restoring state.
        /// </summary>
        public void restorerecovery(string servername, string username, string password, string database, string destinationpath, string mdfpath, string ldfpath,string newdb,bool bDiffloc)
       {

        try
        {

            string commonpath = sApploc + "\\IBCOMMON";
                // These names differ from the attach steps, so this step's errors go to
                // SQLErrorLog.txt and do not show up in SQLErrorAttachFile.txt.
                string Output = "SQLOutput.txt";
                string File_err = "SQLErrorLog.txt";
                string File_Status = "SQLStatusFile.txt";
                string Tracepath = "SQLTraceFile.txt";


                string exepath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\id_sqlbackup.exe";
                string Method = "18";


                 // Trace-only copy; the password field holds the literal word "password", not the
                 // real value.
                 string cmdargs = '"' + Method + '"' + " " + '"' + servername + '"' + " " + '"' + '[' + database + ']' + '"' + " " +'"' + username +'"'+ " " + '"' + "password"+'"' + " " +'"'+ destinationpath+"\\" + '"' + " " + '"' +  commonpath + '"' + " " + '"' + Output + '"' + " " + '"' + File_err + '"' + " " + '"' + File_Status + '"' + " " +'"' +  Tracepath+'"' + " " + '"' + '"' + " " + '"' + '"' + " " + '"' + '"' + " " + '"' + '"' + " " + '"' + "Recovery" + '"' ;

                System.IO.StreamWriter scommandwriter = new System.IO.StreamWriter(sApploc + "\\IBCOMMON\\SQLcmd.txt");
                if (scommandwriter == null) return;
                writetrace("Entered restorerecovery", sApploc);
                scommandwriter.WriteLine(Method);
                scommandwriter.WriteLine(servername);
                scommandwriter.WriteLine("[" +database + "]");
                scommandwriter.WriteLine(username);
                scommandwriter.WriteLine(password);
                // Restoredatabase passes destinationpath as "", so this line is empty.
                scommandwriter.WriteLine(destinationpath);
                scommandwriter.WriteLine(commonpath);
                scommandwriter.WriteLine(Output);
                scommandwriter.WriteLine(File_err);
                scommandwriter.WriteLine(File_Status);
                scommandwriter.WriteLine(Tracepath);
                scommandwriter.WriteLine("");
                scommandwriter.WriteLine("");
                scommandwriter.WriteLine("");
                scommandwriter.WriteLine("");
                scommandwriter.WriteLine("Recovery");
                scommandwriter.WriteLine("No Debug");
                scommandwriter.WriteLine("");
                scommandwriter.Close();
                // Create the command line parameters
                string cmdlinepath = '"' + sApploc + "\\IBCOMMON\\SQLcmd.txt" +'"';
              writetrace("Restoring the recovery state ", sApploc);
              writetrace("Restoring the recovery state " + cmdargs, sApploc);
                // This step runs through the launcher that checks for cancel, so a "3" in
                // sch_term.txt can stop it and set nchkcancel.
                ExecuteShellforSQLExchange(exepath, cmdlinepath);

            }
            catch (Exception ex)
            {

            }
       }


        /// <summary>
        /// Reads the backup type of the set from Sqldb.ini, extracting it from the archive first if
        /// needed. Only "diff" gives true. "inc", any other value or no file gives false.
        /// </summary>
        public bool checkforrestorediff(string backuppath, string database)
        {

            bool bret = false;
         
            try
            {

            writetrace("checkforrestorediff " + backuppath, sApploc);
                // backuppath here is the set folder itself, for example destinationpath\sales, not
                // the backup root.
                if (System.IO.File.Exists(backuppath + "\\Sqldb.ini") == true)
                {

                    string type = "";

                    System.Text.StringBuilder sval1 = new System.Text.StringBuilder(1020);
                    GetPrivateProfileString("Backup", "BackupType", "", sval1, 1020, backuppath + "\\Sqldb.ini");
                    writetrace("checkforrestorediff GetPrivateProfileString" + backuppath, sApploc);
                    type = sval1.ToString();
                    // Case-insensitive, so the "DIFF" that DoDIffBackup writes counts.
                    if (type.ToLower() == "diff") bret= true;

                    if (type.ToLower() == "inc") bret = false;
                    
                }
                else
                {
                    
                    // The archive sits inside the set folder as db.linc.
                    string lincpath = backuppath + "\\" + database + ".linc";

                    string filelists="";
                    // Extracts only Sqldb.ini. That file is kept on disk so that later checks can
                    // read it without opening the archive again.
                    unzipfileini(lincpath, backuppath + "\\", "Sqldb.ini",ref filelists);


                    writetrace("backuppath" + backuppath + "\\Sqldb.ini", sApploc);
                    // Checked again after extraction. A missing or unreadable archive leaves no
                    // file, and the result stays false.
                    if (System.IO.File.Exists(backuppath + "\\Sqldb.ini") == true)
                    {

                        string type = "";

                        System.Text.StringBuilder sval1 = new System.Text.StringBuilder(1020);
                        GetPrivateProfileString("Backup", "BackupType", "", sval1, 1020, backuppath + "\\Sqldb.ini");
                        type = sval1.ToString();
                        if (type.ToLower() == "diff")
                        {
                            writetrace("type.ToLower()", sApploc);
                            bret = true;
                        }

                        if (type.ToLower() == "inc") bret = false;

                    }

                }

               
            }
            catch (Exception ex)
            {

            }



            return bret;

        }


        /// <summary>
        /// Restores from the set folder "destinationpath\db". When the archive holds no ".dmp"
        /// entry, the full dump is restored alone. Otherwise the full dump is restored with No
        /// Recovery, and then the differential is restored with Recovery.
        /// </summary>
        public void Restoredatabase(string servername, string username, string password, string database, string destinationpath, string mdfpath, string ldfpath, string newdb,bool bDiffloc)
        {
            try
            {

                 // Cleared at the start of every restore, so a cancel from an earlier run does not
                 // carry over.
                 nchkcancel = false;
                // sApploc must be set before any trace call, because every trace path is built
                // from it.
                sApploc = getlocalapp();


                // The error file is deleted at the start, so that its presence later reflects only
                // this restore. The delete is tried twice because the tool may still hold the
                // file.
                if (System.IO.File.Exists(sApploc + "\\IBCOMMON\\SQLErrorAttachFile.txt") == true)
                {
                    try
                    {
                        System.IO.File.Delete(sApploc + "\\IBCOMMON\\SQLErrorAttachFile.txt");
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            System.IO.File.Delete(sApploc + "\\IBCOMMON\\SQLErrorAttachFile.txt");
                        }
                       catch (Exception ex1)
                        {

                        }


                    }
                }


            // ensure that the last character on the backup location is a backslash
                if (mdfpath.Length >= 2)
                {
                    // Paths shorter than two characters, such as "" for the original location,
                    // stay as they are, so no lone backslash is produced. Example: "D:\Data"
                    // becomes "D:\Data\".
                    writetrace("mdfpath " + mdfpath, sApploc);
                    if (mdfpath.EndsWith("\\") == false)
                    {
                        mdfpath = mdfpath + "\\";
                    }
                }

                // Same trailing-backslash rule for the log path.
                if (ldfpath.Length >= 2)
                {
                    writetrace("mdfpath " + ldfpath, sApploc);
                    if (ldfpath.EndsWith("\\") == false)
                    {
                        ldfpath = ldfpath + "\\";
                    }
                }




            writetrace("Entered Restoredatabase", sApploc);

            // check if your restoring from full.

            bool bret = checkforfullbkprestore(destinationpath, database);

            // A ".dmp" entry inside the archive can only come from a differential, since full
            // backups zip only Sqldb.ini. No such entry means the full dump is restored alone.
            if (bret == true)
            {
                writetrace("Restoring  FULLBackup", sApploc);
                // Gets the root destinationpath; restoredmpdatabase steps into the database
                // subfolder itself when one exists.
                restoredmpdatabase(servername, username, password, database, destinationpath, mdfpath, ldfpath, newdb,bDiffloc);
                return;

            }




            // restore the database from the differential backup

            string extension = ".linc";

            // Example: "D:\B\HOST SQL1" and "sales" give "D:\B\HOST SQL1\sales\sales"; ".linc" is
            // added below.
            string desfilepath = destinationpath + "\\" + database + "\\" + database;

                // Reads the set's BackupType, extracting Sqldb.ini from the archive when it is not
                // on disk. Only "diff" goes on to the steps below.
                bool bDiff = checkforrestorediff(destinationpath + "\\" + database, database);


                if (bDiff == true)
                {

                    string filelist = "";

                    // Puts the differential dump and Sqldb.ini next to the full dump. The returned
                    // list lets them be removed afterwards.
                    unzipfile(desfilepath  + extension, destinationpath + "\\" + database, ref filelist);


                    if (bDiffloc == true)
                    {
                        // restoring the database to different location.

                        if (System.IO.File.Exists(destinationpath + "\\" + database + "\\" + "[" + database + "]" + ".dmp") == true)
                        {
                            // sPath ends in a backslash, as the tool's dump-folder line expects.
                            string sPath = destinationpath + "\\" + database + "\\";
                            // The full dump goes first with No Recovery, so that the database
                            // stays able to accept the differential.
                            restorediffdmpdiff(servername, username, password, database, sPath, mdfpath, ldfpath, "","[" + newdb + "]", "No Recovery",bDiffloc);

                            // No error file means the first step worked, so the differential is
                            // applied with Recovery. If the first step failed, the database is
                            // only brought out of the restoring state.
                            if (System.IO.File.Exists(sApploc + "\\IBCOMMON\\SQLErrorAttachFile.txt") == false)
                            {
                                // File number "1" selects "[db]_1.dmp", the differential
                                // DoDIffBackup writes.
                                restorediffdmpdiff(servername, username, password, database, sPath, mdfpath, ldfpath, "1","["+newdb+"]", "Recovery",bDiffloc);
                            }
                            else
                            {
                                writetrace("Recovery state restoring", sApploc);
                                // Only the server, the credentials and the original name are
                                // passed. The paths are empty, and the call is made with bDiffloc
                                // false.
                                restorerecovery(servername, username, password, database, "", "", "", "", false);
                            }

                        }
                    }

                    if (bDiffloc == false)
                    {


                        if (System.IO.File.Exists(destinationpath + "\\" + database + "\\" + "[" + database + "]" + ".dmp") == true)
                        {
                            string sdatabase = database;
                            string sdestpath = destinationpath + "\\" + database + "\\";


                            // newdb is passed bare on this path, without the brackets the
                            // new-location path adds.
                            restorediffdmpsame(servername, username, password, sdatabase, sdestpath, mdfpath, ldfpath, "", newdb, "No Recovery",bDiffloc);

                            // On the same-location path, the differential step runs only when
                            // "[db]_1.dmp" was actually extracted.
                            if (System.IO.File.Exists(destinationpath + "\\" + database + "\\" + "[" + database + "]_1" + ".dmp") == true)
                            {
                                // Same error-file test as on the new-location path.
                                if (System.IO.File.Exists(sApploc + "\\IBCOMMON\\SQLErrorAttachFile.txt") == false)
                                {
                                    restorediffdmpsame(servername, username, password, sdatabase, sdestpath, mdfpath, ldfpath, "1", newdb, "Recovery",bDiffloc);
                                }
                                else
                                {
                                    writetrace("Recovery state restoring", sApploc);
                                    restorerecovery(servername, username, password, sdatabase, "", "", "", "", false);
                                }
                            }

                        }


                    }

                    // Removes the extracted files so that the set folder holds only what the
                    // backup left there.
                    Deleteunzipfiles(destinationpath + "\\" + database, filelist);
                }

            }
            catch (Exception ex)
            {
            }
        }

        public void Restoredbdiffsame(string servername, string username, string password, string database, string destinationpath, string mdfpath, string ldfpath, string newdb,bool bDiffloc)
        {







        }
            






        public void ExecuteSQLCommand( string commadline,string executepath)
        {

        }




        public void GetSuccessfulldetails(string servername, string database, string username)
        {

            return;
        }


        /// <summary>
        /// Removes the database from the backspace-separated "BackupDB" list under "server-&gt;db".
        /// The key is rewritten only when the name was found.
        /// </summary>
        public void removedbfromini(string sServerName, string sDatabase ,string bkppath)
        {
            try
            {

                Char sep = '\x0008';
               System.Text.StringBuilder sval = new System.Text.StringBuilder(1020);
               GetPrivateProfileString(sServerName + "->" +sDatabase , "BackupDB", "", sval, 1020, bkppath + "\\Sqlbackup.ini");

                string sdblist = sval.ToString();
                string sfinallist = "";

                bool bfound = false;
               
                if (sdblist.Length > 0)
                {

                    // Example: "\bsales\bhr" with "sales" keeps "\bhr" and sets bfound. The empty
                    // part from the leading separator is skipped.
                    string[] plist = Regex.Split(sdblist, sep.ToString());
                    if (plist.Length > 0)
                    {
                        for (int i = 0; i < plist.Length; i++)
                        {
                            if (plist[i] == "") continue;

                            if (plist[i] == sDatabase)
                            {
                                bfound = true;
                                continue;
                            }
                            else
                            {
                                // Each kept name gets a leading separator, the same shape
                                // DoFullBackup appends.
                                sfinallist = sfinallist + sep + plist[i];
                            }


                        }
                    }
                }

                // Without a match nothing is written, so the INI file stays untouched.
                if (bfound == true)
                {
                    WritePrivateProfileString(sServerName + "->" + sDatabase, "BackupDB", sfinallist, bkppath + "\\Sqlbackup.ini");
                }
            }
            catch (Exception ex)
            {


            }




        }


        /// <summary>
        /// Adds the server to the backspace-separated "Instance" list in Sqlbackup.ini unless it is
        /// already there. Example: "SRV1" becomes "\bSRV1\bSRV2".
        /// </summary>
        public void addservertoini(string sServerName,string sDestPath)
        {
            try
            {

                Char sep = '\x0008';
                System.Text.StringBuilder sval = new System.Text.StringBuilder(1020);
                GetPrivateProfileString("BackupInstance", "Instance", "", sval, 1020,sDestPath +  "\\Sqlbackup.ini");
                string sdblist = sval.ToString();
                string sfinallist = "";

                bool bfound = false;

                if (sdblist.Length > 0)
                {

                    string[] plist = Regex.Split(sdblist, sep.ToString());
                    if (plist.Length > 0)
                    {
                        for (int i = 0; i < plist.Length; i++)
                        {
                            if (plist[i] == "") continue;

                            // Ordinal match. A match is dropped from sfinallist, but bfound then
                            // stops any write below, so the stored list stays as it was.
                            if (plist[i] == sServerName)
                            {
                                bfound = true;
                                continue;
                            }
                            else
                            {
                                sfinallist = sfinallist + sep + plist[i];
                            }


                        }
                    }
                }else
                {
                    // First server: the bare name is written with no separator. bfound is still
                    // false, so the code below rebuilds it as "\bSRV1" and writes again, replacing
                    // the bare value.
                    WritePrivateProfileString("BackupInstance", "Instance", sServerName, sDestPath +  "\\Sqlbackup.ini");
                }
                if (bfound == false)
                {
                    // The new name goes at the end with a leading separator, so any non-empty name
                    // makes the length above 1.
                    sfinallist = sfinallist + sep + sServerName; 

                    if (sfinallist.Length > 1)
                    {
                        WritePrivateProfileString("BackupInstance", "Instance", sfinallist, sDestPath + "\\Sqlbackup.ini");
                        
                    }


                }

            }

            catch(Exception ex)
            {


            }

        }

        /// <summary>
        /// // get the application path.
        /// </summary>
        /// <returns></returns>
        public string getlocalapp()
        {
            string appPath = "";
            try
            {

                 // By default the app folder is the folder of this assembly, the same folder where
                 // the tool is looked for.
                 string exePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);


                 if (System.IO.File.Exists(exePath + "\\IBLocalAppPath.txt") == true)
                 {
                     using (StreamReader reader = new StreamReader(exePath + "\\IBLocalAppPath.txt"))
                     {
                         // Only the first line is used, as is, with no trimming and no check that
                         // the folder exists. Every IBCOMMON path is built from this value.
                         string line = reader.ReadLine();
                         reader.Close();
                         appPath = line;
                         return appPath;
                     }
                 }

                 appPath = exePath;

            }
            catch (Exception ex)
            {


            }
            
            return appPath;

        }


        /// <summary>
        /// writing the log file.
        /// </summary>
        /// <param name="tracecontent"></param>
        public static void writetrace(string tracecontent,string filepath)
        {

            try
            {
                // A new writer is made per call and closed after one line, so the file is not held
                // open between calls. A missing IBCOMMON folder makes the open throw, and the line
                // is dropped.
                StreamWriter objwriter = null;

                // The file is opened for append, so lines from every run are kept.
                objwriter = new StreamWriter(filepath + "\\IBCOMMON\\SQLtrace.txt", true);
                if (objwriter != null)
                {

                    DateTime now = DateTime.Now;
                    // Minutes only, no seconds, so lines from the same minute share a timestamp; H
                    // is the 24-hour clock.
                    string currenttime = now.ToString("MM/dd/yyyy H:mm");

                    objwriter.WriteLine(currenttime + " :: " + tracecontent);

                    objwriter.Close();



                }

            }
            catch (Exception ex)
            {


            }


        }
        






        /// <summary>
        /// Runs a full backup with the external tool and packs Sqldb.ini into a new "db.linc".
        /// bsuccess is true only when the dump exists, the run was not cancelled and the zip step
        /// succeeded.
        /// </summary>
        public void DoFullBackup(string sServerName, string sDatabase, string sUsername, string sPassword, string sDestPath, string bkpType, ref bool bsuccess) 
        {

            try
            {

                // sApploc must already be set, which SQLDBbackup does; this method does not call
                // getlocalapp.
                writetrace("Entered  DoFullBackup SQL Backup for Database:: " + sDatabase, sApploc);

                string  commonpath = sApploc + "\\IBCOMMON";
                // These names are only passed to the tool; this method reads none of them.
                string  Output = "SQLBackupLog.txt";
                string  File_err = "SQLErrorBackupFile.txt";
                string  File_Status = "SQLStatusFile.txt";
                string  Tracepath = "SQLTraceFile.txt";



                string exepath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\id_sqlbackup.exe";
                // Code "1" is the full backup. The tool writes "[db].dmp" into the set folder,
                // which the checks below look for.
                string Method = "1";


                string destpath = sDestPath;
                // The database is dropped from its per-database "BackupDB" list before the new set
                // is made. It is added again below, to the server-level list, only on success.
                removedbfromini(sServerName,sDatabase,sDestPath);

                string sserver = "";
                if (sServerName.Contains("\\") == true)
                {
                    sserver = sServerName.Replace("\\", " ");
                }
                else
                {
                    sserver = sServerName;
                }

               // From here on, sDestPath is the set folder "backuppath\HOST SQL1\db\". destpath
               // keeps the root, where Sqlbackup.ini lives.
               sDestPath = sDestPath + "\\" + sserver + "\\" + sDatabase + "\\";
              

                // Opened without append, so any earlier command file is truncated.
                System.IO.StreamWriter scommandwriter = new System.IO.StreamWriter(sApploc + "\\IBCOMMON\\SQLcmd.txt");
                if (scommandwriter == null) return;
               

                 // The tool reads its arguments one per line, in this fixed order. The method code
                 // comes first, then server, "[db]", user, password, dump folder, common folder,
                 // the four log file names, four optional fields, the recovery option and the
                 // debug option. Adding, dropping or swapping a line shifts every argument after
                 // it.
                 scommandwriter.WriteLine(Method);
                scommandwriter.WriteLine(sServerName);
                scommandwriter.WriteLine("[" + sDatabase + "]");
                 scommandwriter.WriteLine(sUsername);
                scommandwriter.WriteLine(sPassword);
                scommandwriter.WriteLine(sDestPath );
                scommandwriter.WriteLine(commonpath );
                scommandwriter.WriteLine(Output );
                scommandwriter.WriteLine(File_err );
                scommandwriter.WriteLine(File_Status );
               scommandwriter.WriteLine(Tracepath );
                scommandwriter.WriteLine("");
                scommandwriter.WriteLine("");
                scommandwriter.WriteLine("");
                scommandwriter.WriteLine("");
                scommandwriter.WriteLine("No Recovery" );
                scommandwriter.WriteLine("No Debug" );
                scommandwriter.WriteLine("");
               scommandwriter.Close();

               // Create the command line parameters
               string cmdlinepath = '"' + sApploc + "\\IBCOMMON\\SQLcmd.txt" +'"';
               // Built only for the trace log, with the password masked. The tool gets the command
               // file path instead.
               string  cmdargs = '"'+Method +'"'+" "+'"' +sServerName +'"'+ " " + '"' + "[" + sDatabase + "]"+'"' + " " +'"'+ sUsername +'"' + " " + '"' + "******"+'"' + " " +'"'+ sDestPath + "\\" + '"' + " " + '"' + commonpath +'"' + " " +'"'+ Output +'"' + " " + '"' + File_err +'"' + " " + '"' + File_Status+'"' + " " + '"' + Tracepath+'"' + " " + '"' + '"' + " " + '"' + '"' + " " + '"' + '"' + " " + '"' + '"' + " " + '"' + "No Recovery"+'"' ;
                
               writetrace("SQL commands Full backup:: " + cmdargs, sApploc);
                writetrace("Entered  DoFullBackup SQL commands:: " + cmdlinepath, sApploc);
              // Blocks until the tool exits or a cancel kills it.
              ExecuteShellforSQLExchange(exepath, cmdlinepath);


              // The command file is removed once the tool has exited. A failed delete is ignored,
              // and the next writer truncates the file.
              if (System.IO.File.Exists(sApploc + "\\IBCOMMON\\SQLcmd.txt") == true)
              {
                  try
                  {
                      System.IO.File.Delete(sApploc + "\\IBCOMMON\\SQLcmd.txt");
                  }
                  catch (Exception ex)
                  {

                  }
              }


              // The dump may appear a little after the tool exits, so there is one extra 12-second
              // wait before the result is judged.
              if (System.IO.File.Exists( sDestPath + "\\[" + sDatabase + "].dmp")==false)
              {
                  // One fixed 12-second wait, not a polling loop. A dump that takes longer than
                  // that to appear counts as a failure.
                  System.Threading.Thread.Sleep(1000 * 12);
              }

              // When this method is called from SQLDBbackup, the set folder was removed just
              // before, so a dump from an earlier run cannot pass this test.
              if (System.IO.File.Exists(sDestPath + "\\[" + sDatabase + "].dmp") == true && (nchkcancel==false))
              {
                  writetrace("Successfully  Full Backup SQL Backup for Database:: " + sDatabase, sApploc);
                  // Writes the new "Count" and the four backup times into Sqldb.ini. The next
                  // checkstatus compares these times against the server.
                  bool bret = WriteDBdetails(sServerName, sDatabase, sUsername, sPassword, destpath, bkpType);

                  // A details failure marks LastBkp, so the next checkstatus forces a full backup.
                  // bsuccess is set true here, and the zip step below may still turn it false.
                  if (bret == false)
                  {
                      writetrace("Unable to get dbdetails in WriteDBdetails Dofullbackup" + sDatabase, sApploc);
                      WritePrivateProfileString(sServerName + "->" + sDatabase, "LastBkp","Failure" , destpath + "\\Sqlbackup.ini");
                      bsuccess = true;
                  }

                  bool bzipsuccess = false;



                  // One 12-second wait when Sqldb.ini is not there yet. If it is still missing,
                  // bzipsuccess stays false and the run fails.
                  if (System.IO.File.Exists(sDestPath + "\\Sqldb.ini") == false)
                  {

                      System.Threading.Thread.Sleep(1000 * 12);

                  }
                  if (System.IO.File.Exists(sDestPath + "\\Sqldb.ini") == true)
                  {


                      // Only Sqldb.ini goes into the archive. The full dump stays in the set
                      // folder, where checkstatus and the restore code expect "[db].dmp".
                      bzipsuccess = zipfile(sDestPath + "\\" + sDatabase + ".linc", sDestPath + "\\Sqldb.ini");

                  }

                  if (bzipsuccess == false)
                  {
                      writetrace("Unable to get add in Sqldb.ini  Dofullbackup" + sDatabase, sApploc);
                      WritePrivateProfileString(sServerName + "->" + sDatabase, "LastBkp", "Failure", destpath + "\\Sqlbackup.ini");
                      bsuccess = false;
                      // Returning here skips the server and database lists, so a failed zip leaves
                      // this database out of BackupDB.
                      return;
                  }


                  if (System.IO.File.Exists(sDestPath + "\\" + sDatabase + ".linc") == false)
                  {
                      System.Threading.Thread.Sleep(1000 * 12);
                  }

                  if (System.IO.File.Exists(sDestPath + "\\" + sDatabase + ".linc") == true)
                  {

                      // Setting the time.
                      try
                      {
                          // The archive's write time is set to now, so that file-based tools see
                          // the set as changed even when only Sqldb.ini was replaced.
                          System.IO.File.SetLastWriteTime(sDestPath + "\\" + sDatabase + ".linc", DateTime.Now);
                          writetrace("Setting the datetime ::" + DateTime.Now.ToString(), sApploc);
                      }
                      catch (Exception e12)
                      {

                          writetrace("Setting the datetime failed" + e12.ToString(), sApploc);
                      }
                  }


                  // The server is recorded in BackupInstance before its database goes into the
                  // server's BackupDB list.
                  addservertoini(sServerName, destpath);

                  System.Text.StringBuilder sval = new System.Text.StringBuilder(1020);
                  // The section is the bare server name, unlike the "server->db" sections.
                  GetPrivateProfileString(sServerName, "BackupDB", "", sval, 1020, destpath + "\\Sqlbackup.ini");
                  string sdblist = sval.ToString();
                  bool bfound = false;
                  // Entries in "BackupDB" are separated by a backspace character, which cannot
                  // appear in a database name. Example: "\bsales\bhr".
                  Char sep = '\x0008';

                  if (sdblist.Length > 0)
                  {

                      string[] plist = Regex.Split(sdblist, sep.ToString());
                      if (plist.Length > 0)
                      {
                          for (int i = 0; i < plist.Length; i++)
                          {
                              if (plist[i] == "") continue;

                              // Exact, ordinal match.
                              if (plist[i] == sDatabase)
                              {
                                  bfound = true;

                              }

                          }
                      }
                  }

                  if (bfound == false)
                  {
                      // Appended with a leading separator. Example: "" becomes "\bsales", and
                      // "\bsales" plus "hr" becomes "\bsales\bhr".
                      sdblist = sdblist + sep + sDatabase;
                  }

                  // Written even when the name was already present, which stores the same value
                  // again.
                  WritePrivateProfileString(sServerName, "BackupDB", sdblist, destpath + "\\Sqlbackup.ini");
                  
             
                  bsuccess = true;
              }
              else
              {
                  bsuccess = false;
                  // Both branches mark LastBkp as Failure; only the trace text tells a cancel from
                  // a failure.
                  if (nchkcancel == true)
                  {
                        writetrace("Failed to Perform Full Backup SQL Backup for Database due cancel by user:: " + sDatabase, sApploc);
                        WritePrivateProfileString(sServerName + "->" + sDatabase, "LastBkp", "Failure", destpath + "\\Sqlbackup.ini");
                  }
                  else
                  {
                        writetrace("Failed to Perform Full Backup SQL Backup for Database:: " + sDatabase, sApploc);
                        WritePrivateProfileString(sServerName + "->" + sDatabase, "LastBkp", "Failure", destpath + "\\Sqlbackup.ini");
                  }


              }

            }
            catch (Exception ex)
            {

            }
        }



        /// <summary>
        /// Runs a log backup with the external tool and adds the numbered ".log" file and Sqldb.ini
        /// to the set archive.
        /// </summary>
        public void DoINCBackup(string sServerName, string sDatabase, string sUsername, string sPassword, string sDestPath  , ref bool bsuccess) 
        {
            try
            {

                writetrace("Entered to Perform incremental Backup SQL Backup for Database:: " + sDatabase, sApploc);

                string  commonpath = sApploc + "\\IBCOMMON";
                // All four file names are empty, so the tool gets no output, error, status or
                // trace file names from this method.
                string   Output = "";
                string  File_err = "";
                string   File_Status = "";
                string  Tracepath = "";


                string  exepath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\id_sqlbackup.exe";
                // Code "7" takes its arguments from the command line, with the file number near
                // the end.
                string  Method = "7";

                System.Text.StringBuilder sval1 = new System.Text.StringBuilder(1020);
                int iseq = 1;
                 // The Sqldb.ini path is built inline with the same backslash-to-space rule,
                 // before sDestPath is changed below.
                 GetPrivateProfileString("Backup", "Count", "", sval1, 1020, sDestPath + "\\" + sServerName.Replace("\\", " ") + "\\" + sDatabase + "\\Sqldb.ini");

                // The sequence number read here names the file the tool must produce: "[db]_3.log"
                // for a count of 3. It is the set's Count in Sqldb.ini, which WriteDBdetails raises
                // after each backup.
                if (sval1.ToString() != "") iseq = System.Convert.ToInt32(sval1.ToString());

               // Example: a Count of 3 gives "3", and the tool is expected to write
               // "[sales]_3.log".
               string sfile = iseq.ToString();

               string destpath = sDestPath;
                string sserver = "";
                if (sServerName.Contains("\\") == true)
                {
                     sserver = sServerName.Replace("\\", " ");
                    sDestPath = sDestPath + "\\" + sserver + "\\" + sDatabase + "\\";
                }
                else
                {
                     sserver = sServerName;
                    sDestPath = sDestPath + "\\" + sserver + "\\" + sDatabase + "\\";
                }





                // Each argument is wrapped in double quotes, so a folder such as "HOST SQL1" stays
                // one argument.
                string cmdargs = '"' +Method + '"'  + " "  +'"' +  sServerName + '"' + " " + '"' + "[" + sDatabase + "]"  + '"' + " " + '"' + sUsername  + '"'  + " "  + '"' + sPassword + '"'  + " "  + '"' + sDestPath + "\\" + '"' + " " + '"' + commonpath  + '"' + " " + '"' +  Output +'"'  + " "  + '"' + File_err +'"' + " "  + '"' + File_Status + '"' +  " " + '"' + Tracepath + '"' + " "  + '"' + '"' + " "  + '"' + '"' + " "  +'"' + '"' + " "  +'"' + '"' + " " + '"'+ sfile+'"' + " " + '"' + "No Recovery"+'"';

                // The password is passed on the command line here, so it is masked only in the
                // copy that goes to the trace.
                string cmdargslog = string.IsNullOrEmpty(sPassword) ? cmdargs : cmdargs.Replace('"' + sPassword + '"', "\"*******\"");

                writetrace("Incremental Backup commands :: " + cmdargslog, sApploc);

                // This method passes the arguments directly, not through SQLcmd.txt.
                ExecuteShellforSQLExchange(exepath, cmdargs);


                // The log file is looked for by the number read above.
                string sapppath_inc = sDestPath + "\\[" + sDatabase + "]_" + iseq.ToString() + ".log";
                
                if (System.IO.File.Exists(sapppath_inc)==false)
                {
                    System.Threading.Thread.Sleep(1000 * 12);
                }

                if (System.IO.File.Exists(sapppath_inc) == true && (nchkcancel==false))
                {
                    writetrace("Successfully completed Incremental Backup for database :: " + sDatabase, sApploc);

                    string sbkppath_inc = sDestPath + "\\" + sDatabase + ".linc";

                    // zipfile deletes the log from disk once it is in the archive, so after this
                    // the log exists only inside the .linc.
                    bool bret = zipfile(sbkppath_inc, sapppath_inc);


                    if (bret == true)
                    {
                        // Sqldb.ini is zipped before WriteDBdetails below rewrites it, so the
                        // archive's copy holds the state from before this log backup.
                        bret = zipfile(sDestPath + "\\" + sDatabase + ".linc", sDestPath + "\\Sqldb.ini");


                        // Writes the number used for this log into the "Backup" section of
                        // Sqlbackup.ini.
                        WritePrivateProfileString("Backup", "Count", iseq.ToString(), destpath + "\\Sqlbackup.ini");
                        // "INC" is stored as BackupType and Count rises by one, so the next log
                        // backup uses the next number. checkforrestorediff reads "INC" as not
                        // differential.
                        WriteDBdetails(sServerName, sDatabase, sUsername, sPassword, destpath, "INC");
                        System.Text.StringBuilder sval = new System.Text.StringBuilder(1020);
                        GetPrivateProfileString(sServerName, "BackupDB", "", sval, 1020, destpath + "\\Sqlbackup.ini");
                        string sdblist = sval.ToString();
                        bool bfound = false;

                        if (sdblist.Length > 0)
                        {


                            // Same backspace separator as in DoFullBackup, written here as a
                            // string literal.
                            string[] plist = Regex.Split(sdblist, "\x0008");
                            if (plist.Length > 0)
                            {
                                for (int i = 0; i < plist.Length; i++)
                                {

                                    if (plist[i] == "") continue;

                                    if (plist[i] == sDatabase)
                                    {
                                        bfound = true;

                                    }

                                }
                            }
                        }
                        if (bfound == false)
                        {
                            sdblist = sdblist + "\x0008" + sDatabase;
                        }
                        WritePrivateProfileString(sServerName, "BackupDB", sdblist, destpath + "\\Sqlbackup.ini");
                    
                        bsuccess = true;

                    }
                    else
                    {
                        bsuccess = false;
                         WritePrivateProfileString(sServerName + "->" + sDatabase, "LastBkp", "Failure", destpath + "\\Sqlbackup.ini");
                        writetrace("Failed  to complete differential Backup for database due to zip :: " + sDatabase, sApploc);

                    }
                }
                else
                {
                    bsuccess = false;
                    if (nchkcancel == true)
                    {
                        writetrace("Failed to perform Incremental Backup for database due cancel by user :: " + sDatabase, sApploc);
                        WritePrivateProfileString(sServerName + "->" + sDatabase, "LastBkp", "Failure", destpath + "\\Sqlbackup.ini");
                    }
                    else
                    {
                        writetrace("Failed to perform Incremental Backup for database :: " + sDatabase, sApploc);
                        WritePrivateProfileString(sServerName + "->" + sDatabase, "LastBkp", "Failure", destpath + "\\Sqlbackup.ini");
                    }
                }

            }
            catch (Exception ex)
            {


            }
        }

         

        /// <summary>
        /// // zip the files.
        /// </summary>
        /// <param name="zipfilename"></param>
        /// <param name="addfilepath"></param>
        public bool zipfile(string zipfilename, string addfilepath)
        {
            bool bret = false;
            try
            {

                string filename = "";
                // The name after the last backslash is used both for the Sqldb.ini test and for
                // RemoveEntry. A path with no backslash past index 0 leaves the name empty.
                int pos = addfilepath.LastIndexOf("\\");
                // Example: "D:\B\HOST SQL1\sales\Sqldb.ini" gives "Sqldb.ini".
                if (pos > 0)
                {
                    filename = addfilepath.Substring(pos + 1);
                }


                // No archive yet: a new one is created and saved under zipfilename.
                if (System.IO.File.Exists(zipfilename) == false)
                {

                    using (ZipFile zip = new ZipFile())
                    {

                        // A value of -1 turns off DotNetZip's parallel deflate. Zip64 is added
                        // only when sizes require it, so small sets stay readable as plain zip.
                        zip.ParallelDeflateThreshold = -1;

                        zip.UseZip64WhenSaving = Zip64Option.AsNecessary;
                        if (System.IO.File.Exists(addfilepath) == true)
                        {
                            // An empty directory-in-archive puts the file at the zip root under
                            // its bare name, the name that RemoveEntry and the restore code rely
                            // on.
                            zip.AddFile(addfilepath, "");
                            zip.Save(zipfilename);
                            // true only after Save has returned.
                            bret = true;
                            try
                            {

                                // Every added file except Sqldb.ini is removed from disk once
                                // saved; the comparison is ordinal and case-sensitive.
                                if (filename != "Sqldb.ini")
                                {
                                    System.IO.File.Delete(addfilepath);
                                }
                            }
                            catch (Exception ex)
                            {
                                try
                                {

                                    if (filename != "Sqldb.ini")
                                    {
                                        System.IO.File.Delete(addfilepath);
                                    }
                                }
                                catch (Exception ex1)
                                {

                                    writetrace("Error in deleting the file in zipfile " + ex1.ToString(), sApploc);
                                }
                            }

                        }


                    }
                }
                else
                {


                    // An existing archive is read, changed in place and written back by Save
                    // below.
                    using (ZipFile zip = ZipFile.Read(zipfilename))
                    {
                        if (System.IO.File.Exists(addfilepath) == true)
                        {




                            try
                            {

                                zip.ParallelDeflateThreshold = -1;
                                zip.UseZip64WhenSaving = Zip64Option.AsNecessary;
                                // AddFile throws when an entry of the same name already exists, as
                                // Sqldb.ini does on every later backup. The catch replaces the old
                                // entry with the current file.
                                zip.AddFile(addfilepath, "");
                            }
                            catch (Exception ex)
                            {
                                writetrace("Adding failed removing file" + filename, sApploc);
                                zip.RemoveEntry(filename);
                                zip.AddFile(addfilepath, "");
                                writetrace("Successfully Added file " + addfilepath, sApploc);
                            }
                            
                            // Save with no argument rewrites the archive it was read from.
                            zip.Save();
                            // Not reached when the catch's RemoveEntry or AddFile throws; the
                            // outer catch then traces and the method returns false.
                            bret = true;
                            try
                            {

                                if (filename != "Sqldb.ini")
                                {
                                    System.IO.File.Delete(addfilepath);
                                }
                            }
                            catch (Exception ex)
                            {
                                try
                                {

                                    if (filename != "Sqldb.ini")
                                    {
                                        System.IO.File.Delete(addfilepath);
                                    }
                                }
                                catch (Exception ex1)
                                {

                                    writetrace("Error in deleting the file zipfile " + ex1.ToString(), sApploc);
                                }
                            }

                        }
                    }




                }
            }
            catch (Exception ex)
            {
                // Any failure to read, add or save ends here, and the method returns false.
                writetrace("Error in zip adding " + ex.ToString(), sApploc);

            }

            return bret;
        }

        /// <summary>
        /// // perform the differnetial backup.
        /// </summary>
        /// <param name="sServerName"></param>
        /// <param name="sDatabase"></param>
        /// <param name="sUsername"></param>
        /// <param name="sPassword"></param>
        /// <param name="sDestPath"></param>
        /// <param name="bsuccess"></param>
        public void DoDIffBackup(string sServerName, string sDatabase, string sUsername, string sPassword, string sDestPath,ref bool bsuccess) 
        {
            try
            {
                writetrace("Entered to perform Differential Backup for database :: " + sDatabase, sApploc);


                string commonpath = sApploc + "\\IBCOMMON";
                // These names differ from the full backup's, so SQLOutput.txt and SQLErrorLog.txt
                // belong to this step.
                string Output = "SQLOutput.txt";
                string File_err = "SQLErrorLog.txt";
                string File_Status = "SQLStatusFile.txt";
                string Tracepath = "SQLTraceFile.txt";



                string exepath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\id_sqlbackup.exe";

                System.Text.StringBuilder sval1 = new System.Text.StringBuilder(1020);
                 GetPrivateProfileString(sServerName + "->" + sDatabase, "Count", "", sval1, 1020, sDestPath + "\\Sqlbackup.ini");
               int iseq = 1;
                if (sval1.ToString() != "") iseq = System.Convert.ToInt32(sval1.ToString());

                string destpath = sDestPath;
                string sserver = "";

                if (sServerName.Contains("\\") == true)
                {
                     sserver = sServerName.Replace("\\", " ");
                    sDestPath = sDestPath + "\\" + sserver + "\\" + sDatabase + "\\";
                }
                else
                {
                     sserver = sServerName;
                    sDestPath = sDestPath + "\\" + sserver + "\\" + sDatabase + "\\";
                }


                // The "1" in the argument list below is the file number that gives the "_1" suffix
                // checked after the tool exits.
                string Method = "6";

                // Trace-only copy with the password masked; the tool gets the command file
                // instead.
                string cmdargs = '"' + Method + '"' + " " + '"' + sServerName + '"' + " " + '"' + '[' +sDatabase+']' + '"' + " "  + '"' + sUsername + '"' + " " + '"' + "*******" + '"' + " " + '"' +sDestPath + "\\" + '"' + " " + '"' + commonpath + '"' + " " + '"' + Output + '"' + " " + '"' + File_err + '"' + " " + '"' + File_Status+'"' + " " + '"' + Tracepath+'"' + " " + '"' + '"' + " " + '"' + '"' + " " + '"' + '"' + " " + '"' + "1" + '"' + " " + '"' + "No Recovery"+'"';


                // The command file is deleted first, so that a file left over from an earlier
                // command is never run.
                if (System.IO.File.Exists(sApploc + "\\IBCOMMON\\SQLcmd.txt") == true)
                {
                    System.IO.File.Delete(sApploc + "\\IBCOMMON\\SQLcmd.txt");
                }
                // Write command to the section
                System.IO.StreamWriter scommandwriter = new System.IO.StreamWriter(sApploc + "\\IBCOMMON\\SQLcmd.txt");
                if (scommandwriter == null) return;
                
                scommandwriter.WriteLine(Method);
                scommandwriter.WriteLine(sServerName);
                scommandwriter.WriteLine("[" + sDatabase + "]");
                scommandwriter.WriteLine(sUsername);
                scommandwriter.WriteLine(sPassword);
                scommandwriter.WriteLine(sDestPath);
                scommandwriter.WriteLine(commonpath);
                scommandwriter.WriteLine(Output );
                scommandwriter.WriteLine(File_err );
                scommandwriter.WriteLine(File_Status);
                scommandwriter.WriteLine(Tracepath);
                scommandwriter.WriteLine("");
                scommandwriter.WriteLine("");
                scommandwriter.WriteLine("");
                // The fourth optional field holds file number "1".
                scommandwriter.WriteLine("1");
                scommandwriter.WriteLine("No Recovery");
                scommandwriter.WriteLine("No Debug");
                scommandwriter.WriteLine("");
                scommandwriter.Close();
                // Create the command line parameters

                string cmdlinepath =  '"' + sApploc + "\\IBCOMMON\\SQLcmd.txt" +'"';
               
               
                writetrace("Differential Backup for database commands :: " + cmdargs, sApploc);
                writetrace("Differential Backup for database commands :: " + cmdlinepath, sApploc);

                 // Execute the shell command

                 ExecuteShellforSQLExchange(exepath, cmdlinepath);

                // Example: "sales" gives "[sales]_1.dmp". Every differential in a set uses number
                // 1, so each new one replaces the previous entry in the archive. A differential
                // covers all changes since the full backup, so only the latest is needed.
                string sapppath_dmp = sDestPath + "\\[" + sDatabase + "]" + "_1" + ".dmp";
                if (System.IO.File.Exists(sapppath_dmp) == false)
                {
                    System.Threading.Thread.Sleep(1000 * 12);
                }

                  if (System.IO.File.Exists(sapppath_dmp) == true && (nchkcancel==false))
                  {



                      writetrace("Completed the Differential backup.Started to compress ", sApploc);

                      string sbkppath_dmp = sDestPath + "\\" + sDatabase + ".linc";

                      // zipfile deletes the dump from disk after adding it, so only the archive
                      // copy remains.
                      bool bret = zipfile(sbkppath_dmp, sapppath_dmp);

                      if (bret == true)
                      {

                          writetrace("Successfully completed differential Backup for database :: " + sDatabase, sApploc);
                          // Sqldb.ini is rewritten before it is zipped, so that the archive holds
                          // the times and type from this backup.
                          bool binideta = WriteDBdetails(sServerName, sDatabase, sUsername, sPassword, destpath, "DIFF");
                          // On failure the archive already holds the new dump, but LastBkp is
                          // marked so that the next checkstatus starts a new set.
                          if (binideta == false)
                          {
                              bsuccess = false;
                              writetrace("Unable to get dbdetails in DoDiffbackup" + sDatabase, sApploc);
                              WritePrivateProfileString(sServerName + "->" + sDatabase, "LastBkp", "Failure", destpath + "\\Sqlbackup.ini");
                              return;
                          }

                          if (System.IO.File.Exists(sDestPath + "\\Sqldb.ini") == false)
                          {

                              System.Threading.Thread.Sleep(1000 * 12);

                          }
                          if (System.IO.File.Exists(sDestPath + "\\Sqldb.ini") == true)
                          {


                              // The full backup already put Sqldb.ini in the archive, so zipfile
                              // replaces that entry here.
                              bret = zipfile(sbkppath_dmp, sDestPath + "\\Sqldb.ini");

                          }
                          else
                          {

                              writetrace("Sqldb.ini not found .Path:: " + sDestPath + "\\Sqldb.ini", sApploc);
                              bret = false;
                          }
                          if (bret == false)
                          {
                              bsuccess = false;
                              WritePrivateProfileString(sServerName + "->" + sDatabase, "LastBkp", "Failure", destpath + "\\Sqlbackup.ini");
                              writetrace("Failed  to complete differential Backup for database due to zip :: " + sDatabase, sApploc);
                              return;
                          }



                          // Same list updates as in DoFullBackup, done only after both zip steps
                          // have succeeded.
                          addservertoini(sServerName, destpath);
                          System.Text.StringBuilder sval = new System.Text.StringBuilder(1020);
                          GetPrivateProfileString(sServerName, "BackupDB", "", sval, 1020, destpath + "\\Sqlbackup.ini");
                          string sdblist = sval.ToString();
                          Char sep = '\x0008';

                          bool bfound = false;
                          

                          if (sdblist.Length > 0)
                          {

                              string[] plist = Regex.Split(sdblist, sep.ToString());
                              if (plist.Length > 0)
                              {
                                  for (int i = 0; i < plist.Length; i++)
                                  {
                                      if (plist[i] == "") continue;

                                      if (plist[i] == sDatabase)
                                      {
                                          bfound = true;

                                      }

                                  }
                              }
                          }

                          if (bfound == false)
                          {
                              sdblist = sdblist + sep + sDatabase;
                          }

                          WritePrivateProfileString(sServerName, "BackupDB", sdblist, destpath + "\\Sqlbackup.ini");
                          
                  
                          // Success is set before the write-time touch. A failure to set the time
                          // is only traced.
                          bsuccess = true;


                         // One 12-second wait for the archive before its write time is set.
                         if (System.IO.File.Exists(sDestPath + "\\" + sDatabase + ".linc") == false)
                         {
                             System.Threading.Thread.Sleep(1000 * 12);
                         }

                         if (System.IO.File.Exists(sDestPath + "\\" + sDatabase + ".linc") == true)
                         {

                             // Setting the time.
                             try
                             {
                                 System.IO.File.SetLastWriteTime(sDestPath + "\\" + sDatabase + ".linc", DateTime.Now);
                                 writetrace("Setting the datetime ::" + DateTime.Now.ToString(), sApploc);
                             }
                             catch (Exception e12)
                             {

                                 writetrace("Setting the datetime failed" + e12.ToString(), sApploc);
                             }
                         }




                      }
                      else
                      {
                          bsuccess = false;
                           WritePrivateProfileString(sServerName + "->" + sDatabase, "LastBkp", "Failure", destpath + "\\Sqlbackup.ini");
                          writetrace("Failed  to complete differential Backup for database due to zip :: " + sDatabase, sApploc);
                      }

                  }
                  else
                  {
                      bsuccess = false;

                      if (nchkcancel == true)
                      {
                          writetrace("Failed  to complete differential Backup for database due cancel by user :: " + sDatabase, sApploc);
                          WritePrivateProfileString(sServerName + "->" + sDatabase, "LastBkp", "Failure", destpath + "\\Sqlbackup.ini");
                      }else{
                          writetrace("Failed  to complete differential Backup for database :: " + sDatabase, sApploc);
                          WritePrivateProfileString(sServerName + "->" + sDatabase, "LastBkp", "Failure", destpath + "\\Sqlbackup.ini");
                      }

                      
                  }

            }
            catch (Exception ex)
            {


            }
        }

      
        /// <summary>
        /// Appends each backslash-separated part of the server name as a folder level. The pattern
        /// "\\\\" matches one backslash. Example: "HOST\SQL1" appends "\HOST\SQL1".
        /// </summary>
        public void checkdirectory(string sServername, string sDestpath,  ref string  dirpath)
        {

            try
            {
                // Example: "HOST\SQL1" splits into "HOST" and "SQL1", and a name with no backslash
                // gives one part. Empty parts, as from a leading backslash, are skipped.
                string[] plist = Regex.Split(sServername, "\\\\");
                if (plist.Length > 0)
                {
                    for (int i = 0; i < plist.Length; i++)
                    {

                        if (plist[i] == "") continue;
                        
                        // dirpath is extended, not replaced, so the caller starts it with the base
                        // folder.
                        dirpath = dirpath + "\\" + plist[i];
                    }
                }

                
            }
            catch (Exception ex)
            {


            }
        }


        /// <summary>
        /// Entry point for one database's scheduled backup. The backup that runs sets bsuccess.
        /// When no full backup is needed and the schedule type is neither "diff" nor "inc" in any
        /// case, nothing runs, and bsuccess is changed only if the refresh failed.
        /// </summary>
        public void  SQLDBbackup(string servername, string username, string password, string database, string backuppath, string schduletype,ref bool bsuccess)
        {


          string sdbstatus="";

            // Resolved on every call, so a change to IBLocalAppPath.txt takes effect at the next
            // backup.
            sApploc = getlocalapp();
            nchkcancel = false;

            writetrace("Started SQL Backup for Database:: " + database,sApploc);


            // This must run before checkstatus. It rewrites the server-side times in Sqlbackup.ini
            // that checkstatus compares against the saved set. The trailing backslash is needed
            // because GetDBdetails adds "Sqlbackup.ini" with no separator.
            bool bret = GetDBdetails(servername, username, password, backuppath + "\\");

            // A failed refresh is recorded in bsuccess but does not stop the run; the backup below
            // sets bsuccess again.
            if (bret == false)
            {

                writetrace("Unable to get DBdetails " + database, sApploc);
                bsuccess = false;
            }

            
            string sserver = servername;
            
            if (servername.Contains("\\")==true)
            {

                sserver = servername.Replace("\\", " ");

            }
            
            // Check for status 
              string sstatus =  checkstatus(servername,database, backuppath, schduletype, ref sdbstatus);




              // A full backup starts a new set. The old set folder, with its dump, archive and
              // Sqldb.ini, is removed first so that no differential from the old chain is left
              // mixed in.
              if (sstatus.ToLower() == "fullbackup")
              {


                  // sdpath is the server folder, for example backuppath\HOST SQL1.
                  string sdpath = backuppath + "\\" + sserver;
                  if (System.IO.Directory.Exists(sdpath + "\\" + database))
                  {
                      // Remove the incremental files in the directory.
                      DeleteBackupsetfolder(sdpath + "\\" + database);


                  }

                  if (System.IO.Directory.Exists(sdpath) == false)
                  {
                      // CreateDirectory also creates missing parent folders, including backuppath
                      // itself.
                      System.IO.Directory.CreateDirectory(sdpath);
                  }

                


                  if (System.IO.Directory.Exists(sdpath + "\\" + database) == false)
                      {
                          // The set folder must exist before DoFullBackup, because the tool writes
                          // the dump there and WriteDBdetails writes Sqldb.ini there.
                          System.IO.Directory.CreateDirectory(sdpath + "\\" + database);
                      }





                // The flag is reset just before the tool starts, so that only a cancel during this
                // backup marks it as cancelled.
                nchkcancel = false;
                  // backuppath is passed as the root; DoFullBackup adds the server and database
                  // folders itself.
                  DoFullBackup(servername, database, username, password, backuppath, schduletype, ref bsuccess);
                  writetrace("Returned from DoFullBackup", sApploc);
              }
              else   if (( sstatus.ToLower() != "fullbackup")  && (schduletype.ToLower()=="diff"))
              {
                  nchkcancel = false;
                  // Any non-full result with a "diff" schedule, in any case, runs a differential.
                  DoDIffBackup(servername, database, username, password, backuppath, ref bsuccess);
                  writetrace("Returned from DoDIffBackup", sApploc);
              }
              else if ((sstatus.ToLower() != "fullbackup") && (schduletype.ToLower() == "inc"))
              {
                  nchkcancel = false;
                  // Any non-full result with an "inc" schedule runs a log backup numbered from the
                  // set's Count.
                  DoINCBackup(servername, database, username, password, backuppath, ref bsuccess);
                  writetrace("Returned from DoINCBackup", sApploc);
              }
                       
        }

        /// <summary>
        /// App folder from getlocalapp; every trace, command-file and error-file path starts from
        /// it. It is "" until SQLDBbackup or Restoredatabase sets it.
        /// </summary>
        private string sApploc = "";

        
    }   // End of Sqlwrapper class

}  // end of Namespace
