// Cloud stand-in routes for the sync dependency download host (CloudDriveUtility's VC++ package):
// GET /sync/sync_dependencies.zip (VC_redist.x86.exe) and /sync/sync_dependencies_x64.zip
// (VC_redist.x64.exe), zipped at request time from the VcRedistStandIn installer stand-in.
// Any other file under /sync/ is 404.
using System.IO;
using System.IO.Compression;
using System.Net;

namespace CloudStandIn
{
    public class SyncDependencyRoutes : IRouteModule
    {
        public void Register(Server server)
        {
            server.Map("/sync/", Serve);
        }

        private static void Serve(HttpListenerContext context)
        {
            string file = Path.GetFileName(context.Request.Url.AbsolutePath).ToLowerInvariant();
            string installer = file == "sync_dependencies.zip" ? "VC_redist.x86.exe"
                : file == "sync_dependencies_x64.zip" ? "VC_redist.x64.exe" : null;
            if (installer == null)
            {
                Server.Reply(context, 404, "no file " + file);
                return;
            }

            using (var zip = new MemoryStream())
            {
                using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
                using (Stream entry = archive.CreateEntry(installer).Open())
                using (Stream exe = File.OpenRead(typeof(VcRedistStandIn.Program).Assembly.Location))
                    exe.CopyTo(entry);
                Server.Reply(context, 200, zip.ToArray(), "application/zip");
            }
        }
    }
}
