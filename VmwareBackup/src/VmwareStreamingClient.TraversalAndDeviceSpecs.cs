/*
 * Builds the vSphere API request objects the streaming client uses to query inventory and to
 * define a new virtual machine for restoring split vmdk backups. The traversal and property-spec
 * builders feed GetContentsRecursively, which wraps them in one PropertyFilterSpec and passes it
 * to retrievePropertiesEx. GetMoRefProp reads a reference-valued property. The two host queries
 * use it to find a compute resource's environment browser, then ask for the host's config target
 * and default devices. createVmConfigSpec_splitBackup calls both queries, picks a network and
 * datastore, and assembles controllers, disks from createVirtualDisk_splitBackup and other devices
 * into one VirtualMachineConfigSpec. Most methods log through writetrace and catch their own
 * exceptions, returning a fallback value instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Windows.Forms.VisualStyles;
using System.Linq;
using System.Net.Security;
using System.Threading.Tasks;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Vim25Api;

namespace VmwareBackup
{
	// Streaming of vmdks
	public partial class VmwareStreamingClient
		{

         // Create SelectionSpecs
         public Vim25Api.SelectionSpec[] buildFullTraversal()
         {
            // The specs refer to one another only by name. A SelectionSpec whose name matches a
            // TraversalSpec in the returned array tells the property collector to continue along
            // that spec, so each name below must stay identical to its target's name.
            try
            { 
            writetrace("Entered buildFullTraversal");
             // Recurse through all ResourcePools
             Vim25Api.TraversalSpec rpToVm = new Vim25Api.TraversalSpec();
             // rpToVm follows a ResourcePool's vm property and has no selectSet, so the walk stops
             // at the virtual machines it reaches.
             rpToVm.name = "rpToVm";
             rpToVm.type = "ResourcePool";
             rpToVm.path = "vm";
             rpToVm.skip = false;
             // Setting skipSpecified makes the generated proxy serialize skip. With skip false,
             // objects reached along this path are matched against the property specs.
             rpToVm.skipSpecified = true;

             Vim25Api.TraversalSpec rpToRp = new Vim25Api.TraversalSpec();
             rpToRp.name = "rpToRp";
             rpToRp.type = "ResourcePool";
             rpToRp.path = "resourcePool";
             rpToRp.skip = false;
             rpToRp.skipSpecified = true;
             // rpToRp recurses into child pools by naming itself, and it also selects rpToVm, so
             // VMs of every nested pool are reached.
             rpToRp.selectSet = new Vim25Api.SelectionSpec[]{
                new Vim25Api.SelectionSpec(), new Vim25Api.SelectionSpec() };
             rpToRp.selectSet[0].name = "rpToRp";
             rpToRp.selectSet[1].name = "rpToVm";

            // compute resource to resource pool
            Vim25Api.TraversalSpec crToRp = new Vim25Api.TraversalSpec();
             crToRp.name = "crToRp";
             crToRp.type = "ComputeResource";
             crToRp.path = "resourcePool";
             crToRp.skip = false;
             crToRp.skipSpecified = true;
             // From a compute resource the walk enters its root pool, which is then handled by the
             // same two pool specs.
             crToRp.selectSet = new Vim25Api.SelectionSpec[]{
                 new Vim25Api.SelectionSpec(), new Vim25Api.SelectionSpec() };
             crToRp.selectSet[0].name = "rpToRp";
             crToRp.selectSet[1].name = "rpToVm";

            // compute resource to host
             Vim25Api.TraversalSpec crToH = new Vim25Api.TraversalSpec();
             crToH.name = "crToH";
             crToH.type = "ComputeResource";
             crToH.path = "host";
             crToH.skip = false;
             crToH.skipSpecified = true;

            // data center to host folder
             Vim25Api.TraversalSpec dcToHf = new Vim25Api.TraversalSpec();
             dcToHf.name = "dcToHf";
             dcToHf.type = "Datacenter";
             // dcToHf, dcToVmf and dctonw each step from a datacenter into one of its folders and
             // hand that folder back to visitFolders, which is how the walk recurses into folder
             // trees.
             dcToHf.path = "hostFolder";
             dcToHf.skip = false;
             dcToHf.selectSet = new Vim25Api.SelectionSpec[]{
                 new Vim25Api.SelectionSpec()};
             dcToHf.selectSet[0].name = "visitFolders";

            // data center to vm folder
             Vim25Api.TraversalSpec dcToVmf = new Vim25Api.TraversalSpec();
             dcToVmf.name = "dcToVmf";
             dcToVmf.type = "Datacenter";
             dcToVmf.path = "vmFolder";
             dcToVmf.skip = false;
             dcToVmf.skipSpecified = true;
             dcToVmf.selectSet = new Vim25Api.SelectionSpec[]{
                 new Vim25Api.SelectionSpec()};
             dcToVmf.selectSet[0].name = "visitFolders";

            // Traversal through hosts -> VMs
            Vim25Api.TraversalSpec HToVm = new Vim25Api.TraversalSpec();
             HToVm.name = "HToVm";
             HToVm.type = "HostSystem";
             HToVm.path = "vm";
             HToVm.skip = false;
             HToVm.skipSpecified = true;
             HToVm.selectSet = new Vim25Api.SelectionSpec[]{
                 new Vim25Api.SelectionSpec()};
             HToVm.selectSet[0].name = "visitFolders";

            // Traversal through data center networks
            Vim25Api.TraversalSpec dctonw = new Vim25Api.TraversalSpec();
             dctonw.name = "dctonw";
             dctonw.type = "Datacenter";
             dctonw.path = "networkFolder";
             dctonw.skip = false;
             dctonw.skipSpecified = true;
             dctonw.selectSet = new Vim25Api.SelectionSpec[]{
                 new Vim25Api.SelectionSpec()};
             dctonw.selectSet[0].name = "visitFolders";

            // Recurse through all resources
            Vim25Api.TraversalSpec visitFolders = new Vim25Api.TraversalSpec();
            visitFolders.name = "visitFolders";
            visitFolders.type = "Folder";
            // visitFolders is the recursive hub. From any Folder it follows childEntity and tries
            // every listed spec on each child, and each spec applies only when the child's type
            // matches its type. A Datacenter child continues through the dc specs, a
            // ComputeResource through crToH and crToRp, and a nested Folder through visitFolders
            // again.
            visitFolders.path = "childEntity";
            visitFolders.skip = false;
            visitFolders.skipSpecified = true;
            visitFolders.selectSet = new Vim25Api.SelectionSpec[]{
                 new Vim25Api.SelectionSpec(), new Vim25Api.SelectionSpec(),
                 new Vim25Api.SelectionSpec(), new Vim25Api.SelectionSpec(),
                 new Vim25Api.SelectionSpec(), new Vim25Api.SelectionSpec(),
                 new Vim25Api.SelectionSpec(), new Vim25Api.SelectionSpec()};
            visitFolders.selectSet[0].name = "visitFolders";
            visitFolders.selectSet[1].name = "dcToHf";
            visitFolders.selectSet[2].name = "dcToVmf";
            visitFolders.selectSet[3].name = "crToH";
            visitFolders.selectSet[4].name = "crToRp";
            visitFolders.selectSet[5].name = "HToVm";
            visitFolders.selectSet[6].name = "rpToVm";
            visitFolders.selectSet[7].name = "dctonw";

             // All nine TraversalSpecs go into the array placed on the ObjectSpec, because the
             // name references in the selectSets are resolved against the specs defined there.
             Vim25Api.SelectionSpec[] ss = new Vim25Api.SelectionSpec[] {
                visitFolders, dcToVmf, dctonw, dcToHf, crToH, crToRp, rpToRp, HToVm, rpToVm};
             return ss;
            }
            catch(Exception e)
            {
                writetrace("Error in buildtraversall " + e.ToString());
            }
            // After an exception the caller still gets a non-null array: eight SelectionSpecs with
            // no names set.
            return new Vim25Api.SelectionSpec[]{new Vim25Api.SelectionSpec(), new Vim25Api.SelectionSpec(),
                 new Vim25Api.SelectionSpec(), new Vim25Api.SelectionSpec(),
                 new Vim25Api.SelectionSpec(), new Vim25Api.SelectionSpec(),
                 new Vim25Api.SelectionSpec(), new Vim25Api.SelectionSpec()};
         }

         // Create PropertySpecs
         public Vim25Api.PropertySpec[] BuildPropertySpecArray(String[][] typeinfo)
             {
            // The same list is converted at the end of both the normal path and the error path, so
            // a failure partway still returns the specs built so far.
            System.Collections.ArrayList pSpecArrayList = new System.Collections.ArrayList();
             try
             {
                writetrace("Entered BuildPropertySpecArray");
             // Eliminate duplicates
                Hashtable tInfo = new Hashtable();
                // Each typeinfo row holds a managed object type name at index 0, followed by
                // property paths. Rows for the same type are merged into one Hashtable keyed by
                // property name, so duplicates collapse. Example: rows {VirtualMachine, name},
                // {VirtualMachine, name, runtime} and {Folder} give VirtualMachine with {name,
                // runtime} and Folder with no properties.
                for (int ti = 0; ti < typeinfo.Length; ++ti)
                {
                    // This per-row catch drops a single bad row, such as an empty or null one,
                    // without stopping the others.
                    try
                    {
                        Hashtable props = (Hashtable)tInfo[typeinfo[ti][0]];
                        if (props == null)
                        {
                           props = new Hashtable();
                           tInfo[typeinfo[ti][0]] = props;
                        }
                        bool typeSeen = false;
                        for (int pi = 0; pi < typeinfo[ti].Length; ++pi)
                        {
                           try
                           {
                              String prop = typeinfo[ti][pi];
                              // typeSeen skips index 0, the type name, so only the entries after
                              // it become properties.
                              if (typeSeen)
                              {
                                 if (!props.Contains(prop))
                                 {
                                    // Only the key matters; the empty-string value is never read.
                                    props[prop] = string.Empty;
                                 }
                              }
                              else
                              {
                                 typeSeen = true;
                              }
                           }
                           catch(Exception ex) {}
                        }
                    }
                    catch (Exception ex) {}
                }

                // Output order follows the Hashtable's key enumeration, not the input order, both
                // for types and for paths within a type.
                foreach (String type in tInfo.Keys)
                {
                    try
                    {
                        Vim25Api.PropertySpec pSpec = new Vim25Api.PropertySpec();
                        Hashtable props = (Hashtable)tInfo[type];
                        pSpec.type = type;
                        // A type with no listed properties asks for all of its properties with an
                        // empty pathSet; in the example above, Folder gets all = true.
                        pSpec.all = (props.Count == 0);
                        pSpec.pathSet = new String[props.Count];
                        int pi = 0;
                        foreach (String prop in props.Keys)
                        {
                           pSpec.pathSet[pi++] = prop;
                        }
                        pSpecArrayList.Add(pSpec);
                    }
                    catch (Exception ex) {}
                }
                return (Vim25Api.PropertySpec[]) pSpecArrayList.ToArray(typeof(Vim25Api.PropertySpec));
             }
             catch(Exception ex)
             {
                writetrace("Entered BuildPropertySpecArray " + ex.ToString());
             }
             return (Vim25Api.PropertySpec[]) pSpecArrayList.ToArray(typeof(Vim25Api.PropertySpec));
             }

         // Retrieve contents using RetrieveProperties
         public Vim25Api.ObjectContent[] GetContentsRecursively(
                                          ref Vim25Api.VimService service,
                                          ref Vim25Api.ServiceContent content,
                                          Vim25Api.ManagedObjectReference collector,
                                          Vim25Api.ManagedObjectReference root,
                                          String[][] typeinfo, bool recurse)
             {
            // Returned after an exception: a one-element array whose single element is null.
            Vim25Api.ObjectContent[] objectContent = new Vim25Api.ObjectContent[1];
            try
            {
                writetrace("Entered GetContentsRecursively");
             // Null or empty typeinfo returns null without contacting the server.
             if(typeinfo == null || typeinfo.Length == 0)
             {
               return null;
             }
             // A null collector or root falls back to the session's property collector and root
             // folder from the ServiceContent.
             Vim25Api.ManagedObjectReference usecoll = collector;
             if(usecoll == null)
                usecoll = content.propertyCollector;
             Vim25Api.ManagedObjectReference useroot = root;
             if(useroot == null)
                useroot = content.rootFolder;
             Vim25Api.SelectionSpec[] selectionSpecs = null;
             // Without recurse, selectSet stays null, so the filter covers only the root object
             // itself. With recurse, the full traversal lets the property specs match objects
             // anywhere below the root.
             if(recurse)
             {
                selectionSpecs = buildFullTraversal();
             }
             // Only types named in typeinfo produce property specs; objects of other types reached
             // by the traversal are only passed through.
             Vim25Api.PropertySpec[] pSpecs = BuildPropertySpecArray(typeinfo);
             Vim25Api.PropertyFilterSpec fSpec = new Vim25Api.PropertyFilterSpec();
             fSpec.propSet = pSpecs;
             fSpec.objectSet = new Vim25Api.ObjectSpec[]{new Vim25Api.ObjectSpec()};
             fSpec.objectSet[0].obj = useroot;
             fSpec.objectSet[0].skip = false;
             fSpec.objectSet[0].selectSet = selectionSpecs;
             // The result is whatever retrievePropertiesEx returns for this single filter, with
             // null passed as its last argument.
             return this.retrievePropertiesEx(ref service, usecoll,
                new Vim25Api.PropertyFilterSpec[]{fSpec}, null);
            }
            catch(Exception ex)
            {
                writetrace("Error in getcontentsrecursively" + ex.ToString());
            }
             return objectContent;
             }

         // Get a Managed Object Reference to properties of another Managed Object
         public Vim25Api.ManagedObjectReference GetMoRefProp(
                                             ref Vim25Api.VimService service,
                                             ref Vim25Api.ServiceContent sic,
                                             Vim25Api.ManagedObjectReference objMor,
                                             String propName)
             {
            // Returned from the catch, so an exception yields null.
            Vim25Api.ManagedObjectReference mor = null;
            try
            {
             // A null objMor is only logged; the request below still goes out with it.
             if(objMor == null)
             {
                writetrace("Need an Object Reference to get Contents from.");
             }
             // With no property name given, childEntity is requested.
             if(propName == null)
                propName = "childEntity";
             // Only one property path is requested, so propSet[0], when present, holds that
             // property.
             Vim25Api.ObjectContent[] ocs =
                       this.GetObjectProperties(ref service,ref sic, null, objMor, new String[]{propName});
             ManagedObjectReference tmor = null;
             // check that the properties object is not empty
             if(ocs.Length != 0 && ocs[0].propSet.Length !=0)
             {
               // The value is cast directly. A value that is not a single ManagedObjectReference
               // throws here, and the catch returns null.
               tmor = (Vim25Api.ManagedObjectReference) ocs[0].propSet[0].val;
             }
             else
             {
               writetrace("Did not find first " + propName + " in " + objMor.type);
             }
             // tmor stays null when the result had no entry for the property.
             return tmor;
            }
            catch(Exception ex)
            {
                writetrace("Error in GetMoRefProp " + ex.ToString());
            }
            return mor;
             }

         /// <summary>
         /// Returns the ConfigTarget for hostMor through the compute resource's environment
         /// browser, or null if any step fails.
         /// </summary>
         public Vim25Api.ConfigTarget getConfigTargetForHost(ref Vim25Api.VimService service,
                                            ref Vim25Api.ServiceContent sic,
                                            Vim25Api.ManagedObjectReference computeResMor,
                                            Vim25Api.ManagedObjectReference  hostMor)
             {
            Vim25Api.ConfigTarget configTargetRes = null;
            try
            {
                // The environment browser is read as a reference property of the compute resource
                // and then queried for the networks and datastores available on hostMor.
                // createVmConfigSpec_splitBackup reads both lists from the result.
                writetrace("Entered getConfigTargetForHost");
             // Query the host configuration through the environment browser

             Vim25Api.ManagedObjectReference envBrowser =
                        this.GetMoRefProp(ref service,
                                           ref sic,
                                           computeResMor, "environmentBrowser");

             Vim25Api.ConfigTarget config = service.QueryConfigTarget(envBrowser, hostMor);
             if(config == null)
             {
               // A null result is raised as an exception so that it is logged by the catch below,
               // which then returns null.
               throw new Exception("No ConfigTarget found in ComputeResource");
             }
             return config;
            }
            catch(Exception e)
            {
                writetrace("Error getConfigTargetForHost"+e.ToString());
            }
            return configTargetRes;
             }

         /// <summary>
         /// Returns the default device list the host offers for a new VM, or null on any failure.
         /// </summary>
         public Vim25Api.VirtualDevice[] getDefaultDevices(ref Vim25Api.VimService service,
                                      ref Vim25Api.ServiceContent content,
                                      Vim25Api.ManagedObjectReference computeResMor,
                                      Vim25Api.ManagedObjectReference hostMor)
             {
            Vim25Api.VirtualDevice[] defaultDevices  = null;
            try
            {
                // Uses the same environment-browser lookup as getConfigTargetForHost, but calls
                // QueryConfigOption with null for the key argument and hostMor for the host.
                writetrace("Entered getDefaultDevices");
             defaultDevices =null;
             Vim25Api.ManagedObjectReference envBrowser =
             this.GetMoRefProp(ref service, ref content , computeResMor, "environmentBrowser");

             Vim25Api.VirtualMachineConfigOption cfgOpt =
             service.QueryConfigOption(envBrowser, null, hostMor);

             // A missing option or device list is only logged, and null is returned in both cases.
             // createVmConfigSpec_splitBackup then throws inside its try and returns null.
             if(cfgOpt == null)
             {
                writetrace("No VirtualHardwareInfo found in ComputeResource");
             }
             else
             {
                defaultDevices = cfgOpt.defaultDevice;

                if(defaultDevices == null)
                {
                    writetrace("No Datastore found in ComputeResource");
                }
             }
             return defaultDevices;
		   }
		   catch(Exception e)
		   {
		        writetrace("Error in getDefaultDevices"+e.ToString());
		   }
		   return defaultDevices;
		}

		   private String getVolumeName(String volName)
		   {
		     String volumeName = null;
		     // Wraps a datastore name in square brackets for use as a datastore path prefix: "ds1"
		     // gives "[ds1]", while null or an empty name gives "[Local]".
		     if(volName != null && volName.Length > 0)
		     {
		       volumeName = "["+volName+"]";
		     }
		     else
		     {
		       volumeName = "[Local]";
		     }
		     return volumeName;
		   }

		    /// <summary>
		    /// Builds one spec that adds a new flat disk on controller diskCtlrKey at unit number;
		    /// createVmConfigSpec_splitBackup calls it once per source vmdk.
		    /// </summary>
		    public VirtualDeviceConfigSpec createVirtualDisk_splitBackup(String volName,
		                   int diskCtlrKey,
		                   ManagedObjectReference datastoreRef, long diskSize,string vmdkname,
		                   int number)
		    {
				// On an exception this spec is returned with only the fields set before the
				// failure.
				VirtualDeviceConfigSpec diskSpec = new VirtualDeviceConfigSpec();
		       try
		       {
                   writetrace("Entered createVirtualDisk");

                   String volumeName = getVolumeName(volName);
		           // Create a new Virtual Disk
		           diskSpec.fileOperation = VirtualDeviceConfigSpecFileOperation.create;
		           diskSpec.fileOperationSpecified = true;
				   diskSpec.operation = VirtualDeviceConfigSpecOperation.add;
		           diskSpec.operationSpecified = true;
		           VirtualDisk virtualDisk = new VirtualDisk();
		           VirtualDiskFlatVer2BackingInfo diskfileBacking = new VirtualDiskFlatVer2BackingInfo();
		           // The backing path is the bracketed datastore plus the relative vmdk path, for
		           // example "[ds1] vm1/vm1.vmdk".
		           diskfileBacking.fileName =   volumeName + " " + vmdkname;
		           diskfileBacking.diskMode = "persistent";

		           // Connect the disk to the given disk controller
		           virtualDisk.key = -(number + 1);
		           // The device key set just above is derived from the unit number: unit 0 gets -1
		           // and unit 8 gets -9, so distinct unit numbers give distinct keys.
		           // controllerKey must equal the key of a controller added in the same spec.
		           virtualDisk.controllerKey = diskCtlrKey;
		           virtualDisk.unitNumber = number;
		           virtualDisk.backing = diskfileBacking;
		           // diskSize is divided by 1024 and rounded up, so capacity times 1024 is never
		           // less than diskSize. 1,048,576 gives exactly 1024 KB, while 1,048,577 leaves
		           // remainder 1 and becomes 1025 KB.
		           long diskSizeInKB = diskSize/1024;
		           writetrace("diskfileBacking.fileName disk size in kb::" + diskSizeInKB);
		           if(diskSize % 1024 != 0)
		           {
		             diskSizeInKB = diskSizeInKB + 1;
		             writetrace("diskSize % 1024 != 0 ,after padding diskfileBacking.fileName disk size in kb::" + diskSizeInKB);
		            }
		           virtualDisk.capacityInKB = diskSizeInKB;
		           // Without these Specified flags the proxy leaves controllerKey and unitNumber
		           // out of the request.
		           virtualDisk.controllerKeySpecified = true;
		           virtualDisk.unitNumberSpecified = true;
		           diskSpec.device = virtualDisk;
		       }
		       catch(Exception ex)
		       {
		           writetrace("Entered createVirtualDisk" + ex.ToString());
		       }
		       return diskSpec;
		    }

		   /// <summary>
		   /// Builds the full device list for a new VM that will receive restored vmdks. vmdk maps
		   /// source disk paths to sizes, which createVirtualDisk_splitBackup divides by 1024 to
		   /// get kilobytes. scscicontrollers maps controller names to type strings. mappedDisks is
		   /// filled with each source path's new location.
		   /// </summary>
		   public VirtualMachineConfigSpec createVmConfigSpec_splitBackup(ref Vim25Api.VimService service,
				                                      ref Vim25Api.ServiceContent sic,
				                                      string vmName,string RealVmName,
				                                      String datastoreName,
				                                      long diskSizeMB,
				                                      Vim25Api.ManagedObjectReference computeResMor,
				                                      Vim25Api.ManagedObjectReference  hostMor,
				                                      Dictionary<string, long> vmdk,
                                                      ref Dictionary<string, string> mappedDisks,
				                                      Dictionary<string, string> scscicontrollers,
                                                      int numcpu=1, String adapterType="virtuale1000",
				                                      String network_adapter1 = "", String firmware = "", int videonumdisplay=0, long videoramsize=0,
                                                      long videographicsmemory=0, bool bvideoramsizespecified=false,
                                                      bool bvideo3dsupport=false, String svideo3drender="", bool bvideo3graphicsmemory=false)
		   {

             // Null when building it fails.
             VirtualMachineConfigSpec configSpec = new VirtualMachineConfigSpec();
		     try
		     {

		         writetrace(" Entered createVmConfigSpec");

                 // Find datastores to create the virtual machine on
                 ConfigTarget downres_config = getConfigTargetForHost(ref service, ref sic, computeResMor, hostMor);
                 VirtualDevice[] downres_defaultDevices = getDefaultDevices(ref service, ref sic, computeResMor, hostMor);


                 // Keeps the first three characters of the server version, so "6.7.0" gives "6.7";
                 // shorter strings leave it empty. The value later decides whether the HD audio
                 // card is added.
                 String version = sic.about.version;
                 String version_substr = "";
                 if (version.Length >= 3)
                 {
                     version_substr = version.Substring(0, 3);
                 }

                 // lookup a network to connect the virutal ethernet card
                 String netname = null;
		       
                 // netname takes the first accessible network in the config target's order. When
                 // none is accessible it stays null, and the NICs, USB controller, video card and
                 // audio card are all left out.
                 if (downres_config.network != null)
		         {
			        for(int ni = 0;ni< downres_config.network.Length; ++ ni)
		            {
			                  NetworkSummary netSummary =  downres_config.network[ni].network;
			                  if(netSummary.accessible )
			                  {
			                   netname = netSummary.name;
			                    break;
			                   }
		            }
		         }

		       ManagedObjectReference dsMor = null;
		       // A named datastore is matched by exact, case-sensitive name. If it is found but
		       // inaccessible, or not found, only a trace is written: datastoreName keeps its
		       // value, so the fallback below does not run and dsMor stays null.
		       if (datastoreName != null && !Object.Equals(datastoreName, ""))
		       {
		             bool found = false;
		             for (int di = 0; di < downres_config.datastore.Length; ++di)
		             {
		               VirtualMachineDatastoreInfo dsti = downres_config.datastore[di];
		               DatastoreSummary dst = dsti.datastore;
		               if (dst.name.Equals(datastoreName))
		               {
		                  writetrace("Specified Datastore " + datastoreName);
		                  found = true;
		                  if (dst.accessible)
		                  {
		                    datastoreName = dst.name;
		                    dsMor = dst.datastore;
		                    break;
		                  }
		                  else
		                  {
		                    writetrace("Specified Datastore is not accessible");
		                    break;  //break out of loop
		                  }
		            }
		          }	   
		          if(!found)
		          {
		              writetrace("Specified Datastore is not Found");
		          }
		       }

		       // With no datastore named, the first accessible one is used. If none is accessible,
		       // datastoreName stays null or empty and getVolumeName later gives "[Local]".
		       if (datastoreName == null || (datastoreName.Length == 0))
		       {
		         bool found = false;
		         for (int di = 0; di < downres_config.datastore.Length; ++di)
		         {
		            VirtualMachineDatastoreInfo dsti = downres_config.datastore[di];
		            DatastoreSummary dst = dsti.datastore;
		            if (dst.accessible)
		            {
		               datastoreName = dst.name;
		               dsMor = dst.datastore;
		               found = true;
		               break;
		            }
		          }
		          if(!found)
		          {
		            writetrace("No Datastore found on host");
		          }
		      }

		       String volName = getVolumeName(datastoreName);

		       //Set Files on VM config spec
		       VirtualMachineFileInfo vmFileInfo = new VirtualMachineFileInfo();
		       // vmPathName holds only the bracketed datastore, for example "[ds1]", which places
		       // the VM's files on that datastore.
		       vmFileInfo.vmPathName = volName;
		       configSpec.files = vmFileInfo;

               // ctlr_number is used to store the number of controllers and assgining the key
               // and controllerkey
               int ctlr_number = 0;
               List<VirtualDeviceConfigSpec> deviceConfigSpec = new List<VirtualDeviceConfigSpec>();


               // Create SCSI controller based on the controller type present on the source vmx file
               foreach (KeyValuePair<string, string> scsicontroller in scscicontrollers)
               {
                   VirtualDeviceConfigSpec pvSCSiCtrlconfigSpec = new VirtualDeviceConfigSpec();
                   String ctrltype = scsicontroller.Value.ToLower();

                   pvSCSiCtrlconfigSpec.operation = VirtualDeviceConfigSpecOperation.add;
                   pvSCSiCtrlconfigSpec.operationSpecified = true;
                   // Controllers are numbered in the dictionary's enumeration order: the first
                   // gets key 1 and bus 0, the second key 2 and bus 1, and so on. The paravirtual
                   // and BusLogic branches also set unitNumber and scsiCtlrUnitNumber to the bus
                   // number; the SAS and parallel branches do not.
                   ctlr_number = ctlr_number + 1;

                   // Types are matched by substring on the lower-cased value, in this order, so
                   // "para" is checked first. "lsilogicsas" gives an LSI Logic SAS controller;
                   // "lsilogic" or any unrecognised value falls through to the LSI Logic parallel
                   // controller.
                   if (ctrltype.Contains("para"))
                   {

                       writetrace("Adding ParaVirtual SCSI controller " + scsicontroller.Key);
                       ParaVirtualSCSIController pvSCSIctrlr = new ParaVirtualSCSIController()
                       {
                           busNumber = ctlr_number - 1,
                           key = ctlr_number,
                           unitNumber = ctlr_number - 1,
                           scsiCtlrUnitNumber = ctlr_number - 1,
                           sharedBus = VirtualSCSISharing.noSharing
                       };

                       pvSCSiCtrlconfigSpec.device = pvSCSIctrlr;

                   }

                   else if (ctrltype.Contains("buslogic"))
                   {
                       writetrace("Adding BusLogic SCSI controller " + scsicontroller.Key);
                       VirtualBusLogicController busLogicctlr = new VirtualBusLogicController()
                       {
                           busNumber = ctlr_number - 1,
                           key = ctlr_number,
                           unitNumber = ctlr_number - 1,
                           scsiCtlrUnitNumber = ctlr_number - 1,
                           sharedBus = VirtualSCSISharing.noSharing
                       };

                       pvSCSiCtrlconfigSpec.device = busLogicctlr;

                   }
                   else if (ctrltype.Contains("sas"))
                   {
                       writetrace("Adding LSI Logic SAS controller " + scsicontroller.Key);
                       VirtualLsiLogicSASController lsiLSASctlr = new VirtualLsiLogicSASController()
                       {
                           busNumber = ctlr_number - 1,
                           key = ctlr_number,
                           sharedBus = VirtualSCSISharing.noSharing
                       };

                       pvSCSiCtrlconfigSpec.device = lsiLSASctlr;

                   }
                   else
                   {
                       writetrace("Adding LSI Logic Parallel controller " + scsicontroller.Key);
                       VirtualLsiLogicController lsiLctlr = new VirtualLsiLogicController()
                       {
                           busNumber = ctlr_number - 1,
                           key = ctlr_number,
                           sharedBus = VirtualSCSISharing.noSharing
                       };

                       pvSCSiCtrlconfigSpec.device = lsiLctlr;
                   }

                   deviceConfigSpec.Add(pvSCSiCtrlconfigSpec);
               }
               // Add IDE controller
               VirtualIDEController ideController = null;
               // No IDE controller is created. The host's default devices are searched by runtime
               // type name for an existing one, whose key the CD-ROM then uses.
               for (int di = 0; di < downres_defaultDevices.Length; ++di)
		       {
		           if (downres_defaultDevices[di].GetType().Name.Equals("VirtualIDEController"))
		           {
		             ideController = (VirtualIDEController) downres_defaultDevices[di];
		             break;
		           }
		       }
		    // Add a floppy to the VM
		        writetrace("Adding floppy  for vm " + vmName);
		           // The floppy is always added, with key 7, a host device backing and no
		           // controller key set.
		           VirtualDeviceConfigSpec floppyConfigSpec = new VirtualDeviceConfigSpec();
		           floppyConfigSpec.operation = VirtualDeviceConfigSpecOperation.add;
		           floppyConfigSpec.operationSpecified = true;
		           VirtualFloppy floppy = new VirtualFloppy();
		           VirtualFloppyDeviceBackingInfo flpBacking = new VirtualFloppyDeviceBackingInfo();
		           flpBacking.deviceName = "/dev/fd0";
		           floppy.backing = flpBacking;
		           floppy.key = 7;
		           floppyConfigSpec.device = floppy;

                    // Add cdrom  to the VM
                   VirtualDeviceConfigSpec cdromConfigSpec = null;
		           // A CD-ROM is added only when the default devices include an IDE controller. It
		           // takes unit 0 on that controller and an ISO backing named from the datastore
		           // prefix, for example "[ds1]os.iso".
		           if(ideController != null)
		           {
		             writetrace("Adding CD  for vm " + vmName);
		             cdromConfigSpec = new VirtualDeviceConfigSpec();
		             cdromConfigSpec.operation = VirtualDeviceConfigSpecOperation.add;
		             cdromConfigSpec.operationSpecified = true;
		             VirtualCdrom cdrom = new VirtualCdrom();
		             VirtualCdromIsoBackingInfo cdromBacking = new VirtualCdromIsoBackingInfo();
		             cdromBacking.datastore = dsMor;
		             cdromBacking.fileName  = volName + "os.iso";
		             cdrom.backing = cdromBacking;
		             cdrom.key = 20;
		             cdrom.controllerKey = ideController.key;
		             cdrom.controllerKeySpecified = true;
		             cdrom.unitNumberSpecified = true;
		             cdrom.unitNumber = 0;
		             cdromConfigSpec.device = cdrom;
		           }

	    //Add a scsi disk to the VM
                VirtualDeviceConfigSpec diskConfigSpec = null;

            // number counts disks in the dictionary's enumeration order and drives both the
            // fallback file name and the SCSI unit number.
            int number = 0;

           foreach (KeyValuePair<string, long> disk in vmdk)
           {
               writetrace("Adding Disk  for vm " + vmName);

               string vmdkname = string.Empty;
               string vmdkpath = disk.Key;
               string newpath=string.Empty;
               // The new name keeps the source file name after its last slash but moves it under
               // vmName, so "old/disk-1.vmdk" becomes "vmName/disk-1.vmdk". A path with no slash,
               // or only a leading one, gets a generated name: RealVmName.vmdk for the first disk
               // and RealVmName_2.vmdk for the third.
               int pos = vmdkpath.LastIndexOf('/');
               if (pos > 0)
               {
                   vmdkname = vmName + vmdkpath.Substring(pos);
                   writetrace("Adding newvmdk" + vmdkname);
               }
               else
               {
                   if (number == 0)
                   {
                       vmdkname = vmName + "/" + RealVmName + ".vmdk";
                   }
                   else
                   {
                       vmdkname = vmName + "/" + RealVmName + "_" + number.ToString() + ".vmdk";
                   }
               }
               // mappedDisks records each source path against its new datastore path, for example
               // "[ds1] vmName/disk-1.vmdk", and is returned to the caller through the ref
               // parameter.
               newpath = getVolumeName(datastoreName) + " " + vmdkname;
               // Dictionary.Add throws on a key already present in mappedDisks. The exception is
               // caught below, and no spec is returned.
               mappedDisks.Add(disk.Key, newpath);

               // Unit 7 is skipped because it is reserved for the SCSI controller itself. Disks 0
               // to 6 use units 0 to 6, and the eighth disk (number 7) gets unit 8.
               int unitnumber = number;
               if (number >= 7)
               {
                   unitnumber = number + 1;
               }
               // Every disk is attached to the controller whose key equals ctlr_number. After the
               // loop above, that is the key of the last controller added; with no controllers
               // listed it is 0. The disk's device key is a negative value derived from the unit number.
               diskConfigSpec = createVirtualDisk_splitBackup(datastoreName, ctlr_number, dsMor, disk.Value, vmdkname, unitnumber);
               deviceConfigSpec.Add(diskConfigSpec);
               number++;

           }

           // Add ethernet card
		        VirtualDeviceConfigSpec nicConfigSpec_adapter0 = new VirtualDeviceConfigSpec();
		        // The adapter type string is lower-cased and matched exactly, and any value not
		        // listed, including an empty one, gives an E1000. The PCNet32 assigned first is
		        // always replaced by the switch.
		        if(netname != null)
		        {
		           writetrace("Adding network_adapter 1 card for vm " + vmName);
		           nicConfigSpec_adapter0.operation = VirtualDeviceConfigSpecOperation.add;
		           nicConfigSpec_adapter0.operationSpecified = true;

		           VirtualEthernetCard ethCard_adapter0 = new VirtualPCNet32();

			    switch (adapterType.ToLower())
                {
                    case "virtualvmxnet":
                        ethCard_adapter0 = new VirtualVmxnet();
                        break;
                    case "virtualvmxnet2":
                        ethCard_adapter0 = new VirtualVmxnet2();
                        break;
                    case "virtualvmxnet3":
                        ethCard_adapter0 = new VirtualVmxnet3();
                        break;
                    case "virtualpcnet32":
                        ethCard_adapter0 = new VirtualPCNet32();
                        break;
                    case "virtuale1000":
                        ethCard_adapter0 = new VirtualE1000();
                        break;
                    case "virtuale1000e":
                        ethCard_adapter0 = new VirtualE1000e();
                        break;
                    default:
                        ethCard_adapter0 = new VirtualE1000();
                        break;
                }

		           VirtualEthernetCardNetworkBackingInfo nicBacking = new VirtualEthernetCardNetworkBackingInfo();
		           // The NIC is backed by the network found above, by name. addressType
		           // "generated" lets the server assign the MAC address.
		           nicBacking.deviceName = netname;

		           ethCard_adapter0.wakeOnLanEnabled = true;
		           ethCard_adapter0.wakeOnLanEnabledSpecified = true;
		           VirtualDeviceConnectInfo connectInfo = new VirtualDeviceConnectInfo();
		           connectInfo.connected = true;
		           connectInfo.startConnected = true;
		           connectInfo.startConnected = true;
		          ethCard_adapter0.addressType = "generated";
		           ethCard_adapter0.backing = nicBacking;
		           // Devices in this spec use fixed keys: controllers 1 upward, USB 5, second NIC
		           // 6, floppy 7, first NIC 8, CD-ROM 20 and audio 50, with negative keys for
		           // disks.
		           ethCard_adapter0.key = 8;
		           ethCard_adapter0.connectable = connectInfo;
		           nicConfigSpec_adapter0.device = ethCard_adapter0;
		         }
		         else
		         {
		             writetrace("no network found on the host");
		         }

            // Build second network adapter
            VirtualDeviceConfigSpec nicConfigSpec_adapter1 = new VirtualDeviceConfigSpec();
                // A second NIC is built only when network_adapter1 has more than one character.
                // That string picks its type with the same mapping as the first adapter, and the
                // NIC is backed by the same network, netname. It is added to the list only when
                // netname is set.
                if (network_adapter1.Length > 1)
                {
                    writetrace("Adding network_adapter 2 card for vm " + vmName);
                    nicConfigSpec_adapter1.operation = VirtualDeviceConfigSpecOperation.add;
                    nicConfigSpec_adapter1.operationSpecified = true;

                    VirtualEthernetCard ethCard_adapter1 = new VirtualPCNet32();

                    switch (network_adapter1.ToLower())
                    {
                        case "virtualvmxnet":
                            ethCard_adapter1 = new VirtualVmxnet();
                            break;
                        case "virtualvmxnet2":
                            ethCard_adapter1 = new VirtualVmxnet2();
                            break;
                        case "virtualvmxnet3":
                            ethCard_adapter1 = new VirtualVmxnet3();
                            break;
                        case "virtualpcnet32":
                            ethCard_adapter1 = new VirtualPCNet32();
                            break;
                        case "virtuale1000":
                            ethCard_adapter1 = new VirtualE1000();
                            break;
                        case "virtuale1000e":
                            ethCard_adapter1 = new VirtualE1000e();
                            break;
                        default:
                            ethCard_adapter1 = new VirtualE1000();
                            break;
                    }

                    VirtualEthernetCardNetworkBackingInfo nicBacking = new VirtualEthernetCardNetworkBackingInfo();
                    nicBacking.deviceName = netname;

                    ethCard_adapter1.wakeOnLanEnabled = true;
                    ethCard_adapter1.wakeOnLanEnabledSpecified = true;
                    VirtualDeviceConnectInfo connectInfo = new VirtualDeviceConnectInfo();
                    connectInfo.connected = true;
                    connectInfo.startConnected = true;
                    connectInfo.startConnected = true;
                    ethCard_adapter1.addressType = "generated";
                    ethCard_adapter1.backing = nicBacking;
                    ethCard_adapter1.key = 6;
                    ethCard_adapter1.connectable = connectInfo;
                    nicConfigSpec_adapter1.device = ethCard_adapter1;
                }


           // Add usb controller
                VirtualDeviceConfigSpec usbConfigSpec = new VirtualDeviceConfigSpec();
           		// USB, audio and video specs are filled in only when a network was found, the same
           		// condition that controls whether they are added below.
           		if(netname != null)
		        {
		          writetrace("Adding usb card for vm " + vmName);
		          usbConfigSpec.operation = VirtualDeviceConfigSpecOperation.add;
		          usbConfigSpec.operationSpecified = true;

                    VirtualUSBController usbCntl = new VirtualUSBController();
		          usbCntl.ehciEnabled = true;
		          usbCntl.autoConnectDevices = true;
		          usbCntl.autoConnectDevicesSpecified = true;
		          VirtualDeviceConnectInfo connectInfo = new VirtualDeviceConnectInfo();
		          connectInfo.connected = true;
		          connectInfo.startConnected = true;
		          connectInfo.startConnected = true;
		          usbCntl.connectable = connectInfo;
		          usbCntl.key = 5;
		          usbCntl.device = new int[1];
		          usbConfigSpec.device = usbCntl;
		        }
		        // Add audio controller
                VirtualDeviceConfigSpec audioConfigSpec = new VirtualDeviceConfigSpec();
             if(netname != null)
             {
               writetrace("Adding audio card for vm " + vmName);
                                          audioConfigSpec.operation = VirtualDeviceConfigSpecOperation.add;
                                          audioConfigSpec.operationSpecified = true;
                                          VirtualHdAudioCard audioCntl = new VirtualHdAudioCard();
                                          audioCntl.key = 50;
                                          audioCntl.controllerKeySpecified = true;
                                          VirtualSoundCardDeviceBackingInfo soundCardBacking = new VirtualSoundCardDeviceBackingInfo();
                                          soundCardBacking.deviceName = netname;
                                          audioCntl.backing = soundCardBacking;
                                          audioConfigSpec.device = audioCntl;
				}
           // Add video controller
                VirtualDeviceConfigSpec videoConfigSpec = new VirtualDeviceConfigSpec();
                if(netname != null)
                {
                   writetrace("Adding Video card for vm " + vmName);
                   videoConfigSpec.operation = VirtualDeviceConfigSpecOperation.add;
                   videoConfigSpec.operationSpecified = true;
                                          VirtualMachineVideoCard videoCntl = new VirtualMachineVideoCard();
                                          // Video RAM defaults to 4096 KB when videoramsize is
                                          // zero or negative, and the display count defaults to 1
                                          // unless more than one is requested. Graphics memory is
                                          // set only when positive, but whether it is sent depends
                                          // on bvideo3graphicsmemory.
                                          if (videoramsize > 0)
                                          {
                                              videoCntl.videoRamSizeInKB = videoramsize;
                                          }
                                          else
                                          {
                                              videoCntl.videoRamSizeInKB = 4096;
                                          }
                                          if (videonumdisplay > 1)
                                          {
                                              videoCntl.numDisplays = videonumdisplay;
                                          }
                                          else
                                          {
                                              videoCntl.numDisplays = 1;
                                          }
                                          if (videographicsmemory > 0)
                                          {
                                              videoCntl.graphicsMemorySizeInKB = videographicsmemory;
                                          }
                                          videoCntl.graphicsMemorySizeInKBSpecified = bvideo3graphicsmemory;
                                          videoCntl.enable3DSupport = bvideo3dsupport;
                                              videoCntl.enable3DSupportSpecified = false;
                                              videoCntl.use3dRenderer = svideo3drender;;

                                          videoConfigSpec.device = videoCntl;
                }

                // The final order in deviceChange is: controllers, then disks, then floppy, first
                // NIC, second NIC, USB, video, the optional audio card and the CD-ROM. Controllers
                // precede the disks that refer to their keys.
                deviceConfigSpec.Add(floppyConfigSpec);
                if (netname != null) deviceConfigSpec.Add(nicConfigSpec_adapter0);
                if (netname != null && nicConfigSpec_adapter1.device != null) deviceConfigSpec.Add(nicConfigSpec_adapter1);
                if (netname != null) deviceConfigSpec.Add(usbConfigSpec);
                if (netname != null) deviceConfigSpec.Add(videoConfigSpec);
		        // HD audio is added only when a network was found and the first three characters
		        // of the server version are 6.5, 6.7, 7.0 or 8.0.
		        if (netname != null && (version_substr == "6.5" || version_substr == "6.7" || version_substr == "7.0" || version_substr == "8.0"))
		        {
		            writetrace("Adding hdaudio card ");
                    deviceConfigSpec.Add(audioConfigSpec);
                }
                if( ideController != null)
                    deviceConfigSpec.Add(cdromConfigSpec);
		        // If anything above threw, this line is never reached and the catch below returns
		        // null in place of the spec.
		        configSpec.deviceChange = deviceConfigSpec.ToArray();

               }
                catch(Exception e)
                {
                   writetrace("Error in CreateVmconfigSpec " + e.ToString());
                   configSpec = null;
                }
               return configSpec;
		    }
		   }
		
}
