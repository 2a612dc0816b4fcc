/*
 * Reads a polygon and some points from appsettings.json or the command line, hosts a service that
 * tests one point against a polygon, and calls it through a client channel once per point. It
 * prints inside or outside for each point, then prints the plain-text report of one MiniProfiler
 * that spans all the calls.
 */
using System;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using Alrinor.Spider.BusinessCenter.Utils.Geometry;
using Microsoft.Extensions.Configuration;
using StackExchange.Profiling;

namespace Alrinor.Spider.BusinessCenter.Utils.Example
{
    [ServiceContract]
    public interface IPolygonService
    {
        [OperationContract]
        bool IsPointInside(string polygon, double easting, double northing);
    }

    public class PolygonService : IPolygonService
    {
        public bool IsPointInside(string polygon, double easting, double northing)
        {
            var ring = new Polygon();
            // Each node needs at least two numbers: a third or later number is ignored, and a lone
            // number makes node[1] throw.
            foreach (var node in Program.Parse(polygon))
            {
                ring.AddNode(node[0], node[1]);
            }

            return ring.IsPointInside(easting, northing);
        }
    }

    /// <summary>
    /// Hosts the polygon service and asks it about each point, both ends profiled by the behavior
    /// that App.config adds to their endpoints.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // The command line is added after the file, so --Polygon or --Points given as
            // arguments win over the same keys in appsettings.json.
            var configuration = SettingsTool.AddSbcConfiguration(new ConfigurationBuilder(), args, null).Build();
            var points = Parse(configuration["Points"]);
            // A missing Points key parses as an empty array, so it also ends here with exit code
            // 1.
            if (points.Length == 0)
            {
                Console.Error.WriteLine("usage: --Polygon \"x,y x,y x,y ...\" --Points \"x,y ...\"");
                return 1;
            }

            using (var host = new ServiceHost(typeof(PolygonService)))
            using (var factory = new ChannelFactory<IPolygonService>("PolygonService"))
            {
                host.Open();
                var channel = factory.CreateChannel();
                var profiler = MiniProfiler.StartNew("example");
                foreach (var point in points)
                {
                    // The polygon text is sent with every call, and the service parses it again
                    // each time.
                    var inside = channel.IsPointInside(configuration["Polygon"], point[0], point[1]);
                    Console.WriteLine($"{point[0]},{point[1]}: {(inside ? "inside" : "outside")}");
                }

                profiler.Stop();
                Console.WriteLine(profiler.RenderPlainText());
            }

            return 0;
        }

        /// <summary>
        /// "x,y x,y ..." to one array of two values a node.
        /// </summary>
        internal static double[][] Parse(string nodes)
        {
            // Example: "0,0 10,0 10,10" splits on spaces into three nodes and each node on commas,
            // giving [[0,0],[10,0],[10,10]]; repeated spaces are dropped, null gives an empty
            // array, and text double.Parse cannot read throws.
            return (nodes ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(node => node.Split(',').Select(value => double.Parse(value, CultureInfo.InvariantCulture)).ToArray())
                .ToArray();
        }
    }
}
