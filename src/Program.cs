using System;
using System.IO;

namespace BinAdd
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                //Tutorial message
                Console.WriteLine("Arguments:");
                Console.WriteLine("BinAdd.exe [A filename] [B filename] [Output filename]");
                return;
            }
            else if (args.Length == 3)
            {
                // Only the two inputs are checked. The output file is created or overwritten by
                // File.Create.
                if (!File.Exists(args[0])) 
                {
                    Console.WriteLine("Cannot find " + args[0] + ".");
                    return;
                }
                if (!File.Exists(args[1]))
                {
                    Console.WriteLine("Cannot find " + args[1] + ".");
                    return;
                }
                //Main function
                run(args[0], args[1], args[2]);
                return;
            }
            else
            { 
                Console.WriteLine("Error Arguments");
            }

        }
        
        /// <summary>
        /// Builds C from A's first (lengthA - lengthB) bytes followed by all of B, so C has the
        /// same length as A. For example, with A at 100 bytes and B at 30, C is A's first 70 bytes
        /// plus B's 30. Returns false after printing the message if any step throws.
        /// </summary>
        static bool run(string fileA, string fileB, string fileC)
        {
            // A file that fails to open, a bad output path or a failed allocation all end in the
            // catch below.
            try
            {
                //Load file A and B.
                using BinaryReader readA = new BinaryReader(File.Open(fileA, FileMode.Open));
                using BinaryReader readB = new BinaryReader(File.Open(fileB, FileMode.Open));
                
                //Get the total length of A and B
                int lengthA = (int)readA.BaseStream.Length;
                // Lengths are cast to int, so the sizes and offsets below assume each file fits in
                // an int. If B is longer than A, the size goes negative and the array allocation
                // throws into the catch.
                int lengthB = (int)readB.BaseStream.Length;

                //Calculate rest part of A
                int iLengthRestA = lengthA - lengthB;

                //Data for A
                byte[] dataAhead = new byte[iLengthRestA];
                //Read the restpart of A from start.
                readA.BaseStream.Read(dataAhead, 0, iLengthRestA);
                readA.Close();

                //Create and write the restpart of A in C.
                using BinaryWriter writeC = new BinaryWriter(File.Create(fileC));
                //Write A's restpart
                writeC.BaseStream.Write(dataAhead, 0, iLengthRestA);

                dataAhead.Initialize();

                //Read the whole B.
                byte[] dataBehind = new byte[lengthB];
                readB.BaseStream.Read(dataBehind, 0, lengthB);
                readB.Close();

                //Change to C's end.
                writeC.BaseStream.Position = writeC.BaseStream.Length;

                //Write B at the end of C.
                writeC.BaseStream.Write(dataBehind, 0, lengthB);

                writeC.Close();

                Console.WriteLine("Done!");
                return true;
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }
    }
}
