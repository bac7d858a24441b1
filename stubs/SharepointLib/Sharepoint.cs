namespace SharepointLib
{
    public class Sharepoint {}
    public class SPNode {}
    public enum SPNodeType { WebApp, SPWeb, Folder }
}
