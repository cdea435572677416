/*
 * Tests a console program by calling the entry point of the assembly named BinAdd in-process,
 * passing paths inside a per-test temporary directory and capturing what it prints. Each test
 * writes input files, runs the program, then checks the printed text and whether the output file
 * exists and what it holds. Console.Out is process-wide, so it is swapped before each run and
 * restored afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace BinAdd.Tests
{
    public class ProgramTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own directory, which Dispose
        /// deletes recursively.
        /// </summary>
        readonly string dir = Directory.CreateTempSubdirectory("binadd").FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        string PathOf(string name)
        {
            return Path.Combine(dir, name);
        }

        static string Run(params string[] args)
        {
            TextWriter old = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                // The string array is wrapped in an object array so it reaches Main as its single
                // parameter.
                Assembly.Load("BinAdd").EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                // Restoring in finally keeps a throwing run from leaving the console pointed at
                // this writer.
                Console.SetOut(old);
            }
            return output.ToString();
        }

        static byte[] Bytes(int length, byte seed)
        {
            // The cast wraps, so Bytes(3, 254) gives 254, 255, 0.
            return Enumerable.Range(0, length).Select(i => (byte)(i + seed)).ToArray();
        }

        [Fact]
        public void CombineWritesAHeadThenBOverAnOldC()
        {
            byte[] a = Bytes(100, 1), b = Bytes(30, 200);
            File.WriteAllBytes(PathOf("A"), a);
            File.WriteAllBytes(PathOf("B"), b);
            File.WriteAllBytes(PathOf("C"), Bytes(150, 7));

            Assert.Equal("Done!", Run(PathOf("A"), PathOf("B"), PathOf("C")).Trim());
            // With A at 100 bytes and B at 30, C must be A's first 70 bytes and then B, 100 bytes
            // in all, replacing the old 150 bytes.
            Assert.Equal(a.Take(70).Concat(b).ToArray(), File.ReadAllBytes(PathOf("C")));
        }

        [Fact]
        public void NoArgumentsPrintsUsage()
        {
            Assert.Contains("BinAdd.exe [A filename] [B filename] [Output filename]", Run());
        }

        [Fact]
        public void WrongArgumentCountIsRefused()
        {
            Assert.Equal("Error Arguments", Run("A", "B").Trim());
        }

        [Fact]
        public void MissingInputIsNamed()
        {
            File.WriteAllBytes(PathOf("A"), Bytes(10, 0));
            File.WriteAllBytes(PathOf("B"), Bytes(5, 0));

            Assert.Equal("Cannot find " + PathOf("X") + ".", Run(PathOf("X"), PathOf("B"), PathOf("C")).Trim());
            Assert.Equal("Cannot find " + PathOf("Y") + ".", Run(PathOf("A"), PathOf("Y"), PathOf("C")).Trim());
            Assert.False(File.Exists(PathOf("C")));
        }

        [Fact]
        public void BLongerThanAPrintsTheErrorAndWritesNoC()
        {
            File.WriteAllBytes(PathOf("A"), Bytes(10, 0));
            File.WriteAllBytes(PathOf("B"), Bytes(20, 0));

            string output = Run(PathOf("A"), PathOf("B"), PathOf("C"));

            Assert.DoesNotContain("Done!", output);
            Assert.NotEqual("", output.Trim());
            Assert.False(File.Exists(PathOf("C")));
            // Opening with FileShare.None succeeds only if the run left no handle open on the
            // file.
            File.Open(PathOf("A"), FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            File.Open(PathOf("B"), FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }
    }
}
