/*
 * Checks when SpiderInit calls through to the native side by counting how often "DllMain" appears
 * in console output captured in a StringWriter.
 */
using System;
using System.IO;
using evveVan.Spider;
using Xunit;

namespace evveVan.Spider.Tests
{
    /// <summary>
    /// Tests in this collection run one at a time, since Console.SetOut changes output for the
    /// whole process.
    /// </summary>
    [CollectionDefinition("Console", DisableParallelization = true)]
    public class ConsoleCollection
    {
    }

    [Collection("Console")]
    public class SpiderInitTests
    {
        [Fact]
        public void InitializeCallsThroughOnlyWhenNotInitialized()
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                // Terminating first makes the test start uninitialized whatever earlier tests did,
                // and the output from that call is discarded.
                SpiderInit.Terminate();
                output.GetStringBuilder().Clear();

                Assert.Equal(1, SpiderInit.Initialize());
                Assert.Equal(1, SpiderInit.Initialize());
                // Counted after both Initialize calls: only the first one writes DllMain.
                int calls = output.ToString().Split("DllMain").Length - 1;
                Assert.Equal(1, SpiderInit.Terminate());
                Assert.Equal(1, SpiderInit.Initialize());

                Assert.Equal(1, calls);
                // The Terminate and the Initialize after it add two more, for three in all.
                Assert.Equal(3, output.ToString().Split("DllMain").Length - 1);
            }
            finally
            {
                Console.SetOut(console);
            }
        }
    }
}
