// Stand-in for the maker's library HYFamilyLibDataManager: where the shipped family library is.
using WelviVio.LIB;

namespace HYFamilyLibDataManager
{
    public static class FamilyLibDatabase
    {
        /// <summary>
        /// 默认族库目录：数据目录下的 FamilyLib
        /// </summary>
        public static string GetDefFamilyLibPath()
        {
            return Product.DataLocation + "FamilyLib";
        }
    }
}
