namespace OracleLib
{
    public class oraclass { public enum OracleVersion { ORACLE8i, ORACLE9i, ORACLE10g, ORACLE11g } }
}
