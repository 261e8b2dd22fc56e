/*
 * Reads three settings through DataDirectoryFinder and two values through the registry provider
 * and prints them. It then writes one string into a memory stream with StreamString, rewinds the
 * stream and reads the string back. Finally it raises that string through a SubjectWrapper to a
 * console subscriber.
 */
using System;
using System.IO;
using System.Threading;
using Brimerel.Xcalibur.Common.Models.Experiment;
using Brimerel.Xcalibur.Service.Utilities;

namespace Brimerel.Xcalibur.Example
{
    public static class Program
    {
        public static void Main()
        {
            Console.WriteLine($"Combined template instrument method: {DataDirectoryFinder.GetCombinedTemplateInstrumentMethod()}");
            Console.WriteLine($"Injection run mode async: {DataDirectoryFinder.GetIsInjectionRunModeAsync()}");
            Console.WriteLine($"Mass list limit: {DataDirectoryFinder.GetMassListLimit()}");

            IRegistryProvider registry = new RegistryProvider();
            Console.WriteLine($"Install path: {registry.GetXcaliburPath()}");
            Console.WriteLine($"LPE info: {registry.GetLpeInfo()}");

            var stream = new MemoryStream();
            var streamString = new StreamString(stream);
            Console.WriteLine($"Sent {streamString.WriteString("Acquisition started")} bytes");
            // Writing leaves the position after the frame, so without this rewind the read would
            // start past the bytes just written.
            stream.Position = 0;
            var line = streamString.ReadString(CancellationToken.None);

            ISubjectWrapper<string> events = new SubjectWrapper<string>();
            // The subscription is disposed when the using block ends, so only the value raised
            // inside the block is printed.
            using (events.Events.Subscribe(received => Console.WriteLine($"Received: {received}")))
            {
                events.RaiseEvent(line);
            }
        }
    }
}
