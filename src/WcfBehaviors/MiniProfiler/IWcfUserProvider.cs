namespace Alrinor.Spider.BusinessCenter.Utils.WcfBehaviors.MiniProfiler
{
    /// <summary>
    /// Allowing the user to override the default user string set when the profiler is started.
    /// </summary>
    public interface IWcfUserProvider
    {
        /// <summary>
        /// Return the desired user.
        /// </summary>
        /// <returns>The user name.</returns>
        string GetUser();
    }
}
