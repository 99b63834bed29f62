/*
 * Plain record holding a name, hash, version string and resource name list.
 */
using System.Collections.Generic;

namespace QuaroVia
{
    public class SolvaLinVersion
    {
        public string name;
        public string hash;
        public string version;
        public List<string> resourceList;
    }
}
