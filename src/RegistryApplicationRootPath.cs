/*
 * Three named application roots with fixed values zero through two.
 */
namespace Alrinor.Spider.BusinessCenter.Utils
{
    public enum RegistryApplicationRootPath {
        Sbc = 0,
        SpiderSuiteClm = 1,
        RTDM = 2
    }
}
