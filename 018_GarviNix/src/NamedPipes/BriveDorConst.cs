using System;

namespace BriveDorExtras
{
    public static class BriveDorConst
    {
    }
}
