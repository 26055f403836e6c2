using System.Collections.Generic;

namespace NumMagicCube
{
    /// <summary>
    /// Holds the leading and trailing number segments as two separate lists.
    /// </summary>
    public class TowList
    {
        /// <summary>
        /// 前号段
        /// </summary> 
        public List<string> sList { get; set; }
        /// <summary>
        /// 后号段
        /// </summary>
        public List<string> xList { get; set; }

    }
}
