/*
 * Restores a VMware virtual machine by launching an external streaming executable, and reads
 * vSphere data through the Vim25Api proxies to fetch properties, remove snapshots and wait on
 * tasks. Restorevm traces its command line, passes the password through a file in the "bin 6.5"
 * folder, checks the child process for cancellation once per second, and records the outcome in
 * VmwareSplit.Instance flags. Property reads go from GetDynamicProperty to GetObjectProperties to
 * retrievePropertiesEx, which follows continuation tokens across pages. RemoveSnapshot relies on
 * WaitForTask, which calls WaitForValues to long-poll a property filter until the task state
 * becomes success or error, with UpdateValues copying each change into the value arrays. Most
 * methods catch exceptions, trace them and return a default value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace VmwareBackup
{
    public partial class VmwareStreamingClient
    {


        /// <summary>
        /// Win32 import that reads a key from an INI-style profile file into a byte buffer of
        /// nSize; with CharSet.Unicode the buffer receives UTF-16 characters, and the return value
        /// is the number of characters copied.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern uint GetPrivateProfileString(
        string lpAppName,
        string lpKeyName,
        string lpDefault,
        byte[] lpReturnedString,
        int nSize,
        string lpFileName);
        /// <summary>
        /// Appends one timestamped line to StreamingManagerTrace.txt in the "bin 6.5" folder beside
        /// the executing assembly, creating the folder first if needed. The file is opened and
        /// closed on each call, so every line is written out at once. Any exception, such as a
        /// locked file, is swallowed so that tracing never interrupts the caller.
        /// </summary>
        public static void writetrace(string tracecontent)
        {
            try
            {
                StreamWriter w = null;
                string myLocation = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                if (!System.IO.Directory.Exists(myLocation + "\\bin 6.5"))
                {
                    System.IO.Directory.CreateDirectory(myLocation + "\\bin 6.5");
                }


                w = new StreamWriter(myLocation + "\\bin 6.5" + "\\StreamingManagerTrace.txt", true);

                if (w != null)
                {
                    DateTime currentDate = DateTime.Now;
                    // Month/day/year with an unpadded 24-hour hour and minutes but no seconds, so
                    // several lines written within one minute share the same stamp.
                    string myDateString = currentDate.ToString("MM/dd/yyyy H:mm");
                    w.WriteLine(myDateString + " :: " + tracecontent);

                    w.Close();

                }

            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// Certificate validation callback that returns true for any certificate, chain and
        /// sslPolicyErrors value, so a connection that uses it proceeds whatever the validation
        /// result.
        /// </summary>
        private bool AcceptAllCertifications(object sender, X509Certificate certification, X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            return true;
        }


        /// <summary>
        /// Returns true when the restore failed and false on success. It clears
        /// isSplitOperationCompleted on entry and sets it again before returning on every path.
        /// isSplitConsumptionFailed reports whether the split data was consumed, and cancelSplitOp,
        /// set elsewhere, can stop the child process.
        /// </summary>
        public bool Restorevm(string ipaddress, string username, string password, string dumpLocation, string moref, string DestinationDiskPath, long chunkCpount,long splitSize, bool encryptedPassword = false)
        {
            bool hasErrorOccured = false;
            VmwareSplit.Instance.isSplitOperationCompleted =false;

            try
            {
                writetrace("entered Restorevm");
                string task_location = Assembly.GetExecutingAssembly().Location;
                task_location = System.IO.Path.GetDirectoryName(task_location);
                // The server's certificate thumbprint goes on the command line with -thumb,
                // alongside the VM's managed object reference.
                string thumbprint = getThumbprint(ipaddress);

                string option = " -thumb \"" + thumbprint + "\" " + "-vm moref=" + moref;
                string parameter = string.Empty;

                // The password appears only as "******" here because the whole argument string is
                // traced on the next line. For example, chunkCpount 4 and splitSize 1024 produce
                // "-chunkcount 4 -restore -split -SplitSize 1024" before the thumbprint and VM
                // options.
                parameter = "-getallocatedblocks -host \"" + ipaddress + "\" -user \"" + username + "\" -password \"******\" -dumplocal \"" + dumpLocation + "\" -chunkcount " + chunkCpount.ToString() + " -restore -split -SplitSize " + splitSize.ToString() + " " + option + " \"" + DestinationDiskPath + "\"";

                writetrace(parameter);



                // Writes the raw password to psd.txt, overwriting any earlier content, in the same
                // folder as the executable. The argument string carries only the mask. The file is
                // deleted after the process exits.
                StreamWriter w = new StreamWriter(task_location + "\\bin 6.5" + "\\psd.txt", false);
                if (w != null)
                {
                    w.Write(password);
                    w.Close();
                }

                Process p = Process.Start(new ProcessStartInfo(task_location + "\\bin 6.5" + "\\VmwareStreamingClient.exe", parameter)
                {
                    UseShellExecute = false,
                    ErrorDialog = false,
                    CreateNoWindow = true,
                    Verb = "runas",
                    RedirectStandardOutput = false
                });

                // Polls once per second until the child exits. If checkforcancel("", false)
                // returns true or cancelSplitOp is set, the process is killed. A failing Kill is
                // ignored, for example when the process has already exited, and the loop keeps
                // waiting on HasExited.
                do
                {
                    Thread.Sleep(1000);

                    try
                    {
                        if( checkforcancel( "",false)|| VmwareSplit.Instance.cancelSplitOp)
                        {
                            try
                            {
                                writetrace("Operation cancelled by the user/split upload failed");
                                p.Kill();
                            }catch
                            {

                            }
                        }
                    }

                    catch
                    {

                    }
                } while (!p.HasExited);

                // Removes the password file once the child has exited; a failed delete is ignored.
                try
                {
                    File.Delete(task_location + "\\bin 6.5" + "\\psd.txt");
                }
                catch
                {

                }

                // A nonzero exit code counts as an error. A zero exit while cancelSplitOp is set
                // still marks consumption as failed but leaves the return value false. Only a
                // clean, uncancelled exit clears isSplitConsumptionFailed.
                if (p.ExitCode != 0)
                {
                    hasErrorOccured = true;
                    writetrace("Restore vm failed Exit Code::" + p.ExitCode);
                    VmwareSplit.Instance.isSplitConsumptionFailed = true;

                }
                else if(VmwareSplit.Instance.cancelSplitOp)
                {
                    VmwareSplit.Instance.isSplitConsumptionFailed= true;
                }
                else
                {
                    VmwareSplit.Instance.isSplitConsumptionFailed = false;
                }
            }
            catch (Exception ep)
            {
                // Any exception while writing the file, starting the process or reading its exit
                // code marks both the return value and the split consumption as failed.
                hasErrorOccured = true;
                VmwareSplit.Instance.isSplitConsumptionFailed = true;
                writetrace("Restore vm failed::" + ep);
            }

            // Set after the failure flag is final, so code watching for completion reads the
            // settled isSplitConsumptionFailed value.
            VmwareSplit.Instance.isSplitOperationCompleted = true;

            return hasErrorOccured;
        }



        /// <summary>
        /// Calls RetrievePropertiesEx, then calls ContinueRetrievePropertiesEx with each returned
        /// token until the token is empty, collecting the objects from every page. A null
        /// maxObjects leaves maxObjectsSpecified false so the server picks the page size; a value
        /// of 100 caps each page at 100 objects. If the first call fails, the result is an empty
        /// array rather than null. A failure while paging returns the objects gathered so far.
        /// </summary>
        public Vim25Api.ObjectContent[] retrievePropertiesEx(
     ref Vim25Api.VimService _service,
     Vim25Api.ManagedObjectReference propertyCollector,
     Vim25Api.PropertyFilterSpec[] specs,
     int? maxObjects = null)
        {
            List<Vim25Api.ObjectContent> objects = new List<Vim25Api.ObjectContent>();

            try
            {
                Vim25Api.RetrieveResult rslts = _service.RetrievePropertiesEx(
                    propertyCollector,
                    specs,
                    new Vim25Api.RetrieveOptions { maxObjects = maxObjects ?? default(int), maxObjectsSpecified = maxObjects.HasValue });

                if (rslts != null)
                {
                    // Add initial objects
                    string token = rslts.token;
                    objects.AddRange(rslts.objects.AsEnumerable<Vim25Api.ObjectContent>());

                    // Continue pagination if token is present
                    while (!string.IsNullOrEmpty(token))
                    {
                        try
                        {
                            rslts = _service.ContinueRetrievePropertiesEx(propertyCollector, token);
                            // The token is cleared before the result is checked, so a null page
                            // ends the loop instead of repeating the same token.
                            token = null;


                            if (rslts != null)
                            {
                                token = rslts.token;
                                objects.AddRange(rslts.objects.AsEnumerable<Vim25Api.ObjectContent>());
                            }
                        }

                        catch (Exception ep)
                        {
                            writetrace("Error in retrievePropertiesEx loop" + ep.ToString());
                            // Clearing the token here ends the loop; otherwise a failing
                            // continuation would be retried with the same token forever.
                            token = null;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                writetrace("Error in retrievePropertiesEx" + e.ToString());
            }

            return objects.ToArray();
        }





        /// <summary>
        /// Builds a filter for one object and its type, then delegates to retrievePropertiesEx. A
        /// null mobj returns null. A null collector falls back to the service content's property
        /// collector. If an exception is thrown, the result is a one-element array holding null.
        /// </summary>
        public Vim25Api.ObjectContent[] GetObjectProperties(
     ref Vim25Api.VimService service,
     ref Vim25Api.ServiceContent _sic,
     Vim25Api.ManagedObjectReference collector,
     Vim25Api.ManagedObjectReference mobj,
     string[] properties)
        {

            Vim25Api.ObjectContent[] objContent = new Vim25Api.ObjectContent[1];
            try
            {

                if (mobj is null)
                {
                    writetrace("returning null from GetObjectProperties");
                    return null;
                }

                Vim25Api.ManagedObjectReference usecoll = collector;
                if (usecoll is null) usecoll = _sic.propertyCollector;
                Vim25Api.PropertyFilterSpec spec = new Vim25Api.PropertyFilterSpec();
                spec.propSet = new Vim25Api.PropertySpec[1];
                spec.propSet[0] = new Vim25Api.PropertySpec();
                // A null or empty properties array asks the server for every property of the
                // object.
                spec.propSet[0].all = (properties == null || properties.Length == 0);
                // allSpecified follows all, so when specific paths are given the all field is left
                // out of the request instead of being sent as false.
                spec.propSet[0].allSpecified = spec.propSet[0].all;
                spec.propSet[0].type = mobj.type;
                spec.propSet[0].pathSet = properties;
                spec.objectSet = new Vim25Api.ObjectSpec[1];
                spec.objectSet[0] = new Vim25Api.ObjectSpec();
                spec.objectSet[0].obj = mobj;
                spec.objectSet[0].skip = false;


                return retrievePropertiesEx(ref service, usecoll, new Vim25Api.PropertyFilterSpec[] { spec }, null);
            }
            catch (Exception e)
            {
                writetrace("Error in getobjectproperties" + e.ToString());
            }
            return objContent;
        }

        /// <summary>
        /// Asks for one property and returns the val of the first DynamicProperty of the first
        /// object. The result is null when the server returns no propSet. An empty result array
        /// makes objContent[0] throw, which is caught and traced, and null is returned.
        /// </summary>
        public Object GetDynamicProperty(ref Vim25Api.VimService service, ref Vim25Api.ServiceContent content, Vim25Api.ManagedObjectReference mor,
            String propertyName)
        {
            Object propertyAsObject = null;
            try
            {
                Vim25Api.ObjectContent[] objContent = GetObjectProperties(ref service, ref content, null, mor, new string[] { propertyName });
                Object dynamicPropertyAsObject = null;
                if (objContent != null)
                {
                    Vim25Api.DynamicProperty[] dynamicProperty = objContent[0].propSet;
                    if (dynamicProperty != null)
                    {
                        dynamicPropertyAsObject = dynamicProperty[0].val;
                        string dynamicPropertyClassName = dynamicPropertyAsObject.GetType().FullName;
                        propertyAsObject = dynamicPropertyAsObject;

                    }
                }

                return propertyAsObject;
            }
            catch (Exception e)
            {
                writetrace("Error in GetDynamicProperty" + e.ToString());
            }
            return propertyAsObject;
        }

        /// <summary>
        /// Returns true when any character code is above 127, outside 7-bit ASCII. For example,
        /// "disk.vmdk" gives false and "dïsk.vmdk" gives true because ï is 239. Null or empty input
        /// raises an ArgumentException that is caught here, traced, and gives false.
        /// </summary>
        private bool ContainsUnicode(string input)
        {
            try
            {
                if (string.IsNullOrEmpty(input))
                {
                    throw new ArgumentException("Input cannot be null or empty.");
                }

                return input.Any(c => c > 127); // ASCII range check
            }
            catch (ArgumentException ex)
            {
                writetrace("Argument exception in ContainsUnicode : " + ex.Message);
                return false;
            }
            catch (Exception ex)
            {
                writetrace("An error occurred in ContainsUnicode : " + ex.Message);
                return false;
            }
        }


        /// <summary>
        /// Reads the VM's config and returns true at the first disk whose backing file name ends in
        /// ".vmdk" (case-insensitive) and contains a non-ASCII character. The GetType() equality
        /// matches only VirtualDisk itself, not subclasses. A backing that is not file-based throws
        /// on the cast, and like a missing config it leads to a trace and false.
        /// </summary>
        private bool UnicodeVmdkCheck(ref Vim25Api.ServiceContent _sic, ref Vim25Api.VimService service, Vim25Api.ManagedObjectReference moRef)
        {
            writetrace("entered UnicodeVmdkCheck");
            try
            {
                Vim25Api.VirtualMachineConfigInfo vm = (Vim25Api.VirtualMachineConfigInfo)GetDynamicProperty(ref service, ref _sic, moRef,
                        "config");

                foreach (Vim25Api.VirtualDevice device in vm.hardware.device)
                {
                    if (device.GetType() == typeof(Vim25Api.VirtualDisk))
                    {
                        Vim25Api.VirtualDeviceBackingInfo backing = device.backing;
                        if (backing != null)
                        {
                           
                            string fileName = ((Vim25Api.VirtualDeviceFileBackingInfo)backing).fileName;
                            if (fileName.ToLower().EndsWith(".vmdk") && ContainsUnicode(fileName))
                            {
                                writetrace("Unicode characters detected in VMDK file: " + fileName);
                                return true;
                            }
                          
                        }
                    }
                }

                return false;
            }
            catch (Exception e)
            {
                writetrace("Error UnicodeVmdkCheck:: " + e.ToString());
                return false;
            }
        }
        /// <summary>
        /// Returns an array aligned with properties: objvals[p] receives the value whose name
        /// equals properties[p], and unmatched entries stay null. For example, {"name",
        /// "runtime.powerState"} puts the name in slot 0 and the power state in slot 1. If a name
        /// repeats, the later match overwrites the earlier one. An exception, such as null
        /// properties, returns a one-element array holding null.
        /// </summary>
        public object[] getProperties(ref Vim25Api.ServiceContent _sic, ref Vim25Api.VimService service, Vim25Api.ManagedObjectReference moRef, String[] properties)
        {
            Object[] result = new Object[1];
            try
            {
                Vim25Api.PropertySpec pSpec = new Vim25Api.PropertySpec();
                pSpec.type = moRef.type;
                pSpec.pathSet = properties;
                Vim25Api.ObjectSpec oSpec = new Vim25Api.ObjectSpec();
                oSpec.obj = moRef;
                Vim25Api.PropertyFilterSpec pfSpec = new Vim25Api.PropertyFilterSpec();
                pfSpec.propSet = new Vim25Api.PropertySpec[] { pSpec };
                pfSpec.objectSet = new Vim25Api.ObjectSpec[] { oSpec };

                Vim25Api.ObjectContent[] objcontent = new Vim25Api.ObjectContent[20];
                objcontent = retrievePropertiesEx(ref service, _sic.propertyCollector, new Vim25Api.PropertyFilterSpec[] { pfSpec }, null);

                object[] objvals = new object[properties.Length];

                if (objcontent != null && objcontent.Length > 0)
                {
                    for (int i = 0; i < objcontent.Length; i++)
                    {
                        Vim25Api.DynamicProperty[] dps = objcontent[i].propSet;
                        if (dps != null)
                        {
                            for (int j = 0; j < dps.Length; j++)
                            {
                                Vim25Api.DynamicProperty dp = dps[j];
                                for (int p = 0; p < objvals.Length; p++)
                                {

                                    if (properties[p].Equals(dp.name))
                                    {
                                        objvals[p] = dp.val;

                                    }

                                }

                            }
                        }
                    }
                }


                return objvals;
            }
            catch (Exception e)
            {
                writetrace("Entered error in getProperties" + e.ToString());
            }
            return result;

        }

        /// <summary>
        /// Starts RemoveSnapshot_Task with the first flag true so child snapshots are removed too.
        /// It waits 10 seconds, then waits for the task. On failure it sleeps another 10 seconds
        /// and tries once more. It returns true only if one of the two attempts succeeds.
        /// </summary>
        public bool RemoveSnapshot(ref Vim25Api.VimService service, ref Vim25Api.ServiceContent _sic, Vim25Api.ManagedObjectReference snapObj)
        {
            bool result = false;
            try
            {
                Vim25Api.ManagedObjectReference task = service.RemoveSnapshot_Task(snapObj, true, false, false);


                String error = "";



                Thread.Sleep(10000);

                

                // The literal must match WaitForTask's success value "sucess" exactly; if either
                // spelling changes without the other, every result is treated as a failure.
                if (WaitForTask(ref service, ref _sic, task, ref error).Equals("sucess"))
                {
                    writetrace("First time snapshot deletion  success");
                    return true;
                }
                else
                {
                    try
                    {
                        writetrace("Second  time snapshot delete");
                        Thread.Sleep(10000);

                        Vim25Api.ManagedObjectReference task1 = service.RemoveSnapshot_Task(snapObj, true, false, false);

                        String error1 = "";

                        if (WaitForTask(ref service, ref _sic, task1, ref error1).Equals("sucess"))
                        {
                            writetrace("Second time snapshot success");
                            return true;
                        }
                        else
                        {

                            writetrace("Second time snapshot delete" + error1);
                            Thread.Sleep(10000);
                        }
                    }
                    catch (Exception e)
                    {
                        writetrace("Second time snapshot Error "+e.ToString());
                    }
                }

            }
            catch (Exception e)
            {
                writetrace("Remove snapshot failed::" + e.ToString());
            }
            return result;
        }


        /// <summary>
        /// Returns the text of the first XmlText node. UpdateValues uses it when a change value
        /// arrives as raw XML nodes instead of a typed object. First throws when no text node
        /// exists, and the caller's catch traces that.
        /// </summary>
        private String getValueOfUnrecognizedEnumInstance(XmlNode[] rawXMLNode)
        {
            return rawXMLNode.Where(p => p is XmlText).Select(p => p.Value).First();
        }

        /// <summary>
        /// Writes propchg into vals at every index whose prop name occurs anywhere in the change
        /// name, so this is a substring match. For example, props {"state"} matches the change
        /// "info.state" and stores its value in vals[0]. A remove operation stores an empty string
        /// instead of a value.
        /// </summary>
        protected void UpdateValues(String[] props, Object[] vals, Vim25Api.PropertyChange propchg)

        {
            try
            {
                writetrace("Entered UpdateValues");
                for (int findex = 0; findex < props.Length; findex++)
                {
                    if (propchg.name.LastIndexOf(props[findex]) >= 0)
                    {
                        if (propchg.op == Vim25Api.PropertyChangeOp.remove)
                        {
                            vals[findex] = "";
                        }
                        else
                        {
                            Object propchgVal = propchg.val;
                            if (propchg.val is XmlNode[])
                            {
                                propchgVal = getValueOfUnrecognizedEnumInstance(propchg.val as XmlNode[]);
                            }
                            vals[findex] = propchgVal;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                writetrace("Error in UpdateValues" + e.ToString());
            }
        }

        /// <summary>
        /// Creates a property filter on objmor for filterProps and long-polls WaitForUpdates,
        /// applying every change to both endVals and filterVals. It stops once any endVals[i]
        /// equals one of expectedVals[i], then destroys the filter and returns filterVals in
        /// filterProps order. It returns only after such a match or an exception; an exception
        /// returns a one-element array holding null.
        /// </summary>
        public Object[] WaitForValues(ref Vim25Api.VimService service, ref Vim25Api.ServiceContent _sic,
      Vim25Api.ManagedObjectReference objmor, string[] filterProps, string[]
       endWaitProps, Object[][] expectedVals)
        {
            Object[] result = new Object[1];
            try
            {
                writetrace("Entered WaitForValues");
                String version = "";
                Object[] endVals = new Object[endWaitProps.Length];
                Object[] filterVals = new Object[filterProps.Length];

                Vim25Api.PropertyFilterSpec spec = new Vim25Api.PropertyFilterSpec();
                spec.objectSet = new Vim25Api.ObjectSpec[1];
                spec.objectSet[0] = new Vim25Api.ObjectSpec();
                spec.objectSet[0].obj = objmor;

                spec.propSet = new Vim25Api.PropertySpec[1];
                spec.propSet[0] = new Vim25Api.PropertySpec();
                spec.propSet[0].pathSet = filterProps;
                spec.propSet[0].type = objmor.type;
                spec.objectSet[0].selectSet = null;
                spec.objectSet[0].skip = false;
                spec.objectSet[0].skipSpecified=true;



                Vim25Api.ManagedObjectReference filterSpecRef = service.CreateFilter(_sic.propertyCollector, spec, true);

                bool reached = false;
                Vim25Api.UpdateSet updateset = null;
                Vim25Api.PropertyFilterUpdate[] filtupary = null;
                Vim25Api.ObjectUpdate[] objupary = null;
                Vim25Api.ObjectUpdate objup = null;
                Vim25Api.PropertyChange[] propchgary = null;
                Vim25Api.PropertyChange propchg = null;

                while (!reached)
                {
                    // update the version to be longpolled for new changes
                    updateset = service.WaitForUpdates(_sic.propertyCollector, version);
                    // An empty version makes the first call return the current state, and each
                    // later version returns only the changes since the previous call.
                    version = updateset.version;
                    
                    if (updateset != null && updateset.filterSet != null)
                    {
                        foreach (Vim25Api.PropertyFilterUpdate filtup in updateset.filterSet)
                        {
                            objupary = filtup.objectSet;
                            objup = null;
                            propchgary = null;
                            for (int oi = 0; oi < objupary.Length; oi++)
                            {
                                objup = objupary[oi];
                                if (objup.kind == Vim25Api.ObjectUpdateKind.enter ||
                                    objup.kind == Vim25Api.ObjectUpdateKind.leave ||
                                    objup.kind == Vim25Api.ObjectUpdateKind.modify)
                                {
                                    foreach (Vim25Api.PropertyChange proChange in objup.changeSet)
                                    {
                                        propchg = proChange;
                                        UpdateValues(endWaitProps, endVals, propchg);

                                        UpdateValues(filterProps, filterVals, propchg);
                                    }
                                }
                            }
                        }

                        // expectedVals[chki] lists the acceptable values for endVals[chki]. In
                        // WaitForTask, endWaitProps {"state"} with expected {success, error} is
                        // satisfied as soon as a change to "info.state" sets endVals[0] to either
                        // value.
                        for (int chki = 0; chki < endVals.Length && !reached; chki++)
                        {
                            for (int vali = 0; vali < expectedVals[chki].Length && !reached; vali++)
                            {
                                reached = expectedVals[chki][vali].Equals(endVals[chki]) || reached;
                            }
                        }
                    }
                }

                service.DestroyPropertyFilter(filterSpecRef);

                return filterVals;
            }
            catch (Exception e)
            {
                writetrace("Error in WaitForValues" + e.ToString());
            }
            return result;
        }

        /// <summary>
        /// Returns "sucess" when filterVals[0], the value of info.state, equals
        /// TaskInfoState.success. Otherwise it reads the full task info, copies the fault's
        /// localizedMessage into error, and returns "Error Occured". If WaitForValues failed, slot
        /// 0 is null and the Equals call throws; the exception is caught and "Error Occured" is
        /// returned.
        /// </summary>
        public string WaitForTask(ref Vim25Api.VimService service, ref Vim25Api.ServiceContent _sic, Vim25Api.ManagedObjectReference taskmor, ref string error)
        {
            try
            {
                if (WaitForValues(ref service ,ref _sic, taskmor,new string[] { "info.state", "info.error" },
                     new string[] { "state" },
                      new Object[][] { new Object[] { Vim25Api.TaskInfoState.success,
                    Vim25Api.TaskInfoState.error } })[0].Equals(Vim25Api.TaskInfoState.success))
                {                 
                    return "sucess";
                }
                else
                {
                    Vim25Api.TaskInfo info = (Vim25Api.TaskInfo)GetDynamicProperty(ref service, ref _sic, taskmor, "info");
                    Vim25Api.LocalizedMethodFault fault = info.error;
                    string returnvalue= "Error Occured";
                    // With no fault, error keeps the value the caller passed in.
                    if (fault is null)
                    {

                    }
                    else
                    {
                        error = fault.localizedMessage;
                        writetrace("task info" + info.state.ToString());
                        writetrace("Failure taask" + fault.fault.ToString());

                        writetrace("Message " + fault.localizedMessage);
                    }
                    return (returnvalue);
                }
            }
            catch (Exception e)
            {
                writetrace("Error in Waitfortask " + e.ToString());
            }
            return "Error Occured";
        }
    }
}
