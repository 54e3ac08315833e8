/*
 * Builds the three XACT files (global settings .xgs, wave bank .xwb, sound bank .xsb) from a plain
 * XACT project (.xap), since XACT's own builder is a Windows tool and MGCB has no XACT importer.
 * It reads the part of the .xap that the game's project uses: categories, per-cue variables, a
 * wave bank of 16-bit PCM waves, and one sound and cue per wave, each sound playing its wave once
 * or looping (Loop Count = 255). The files are laid out as MonoGame's AudioEngine, WaveBank and
 * SoundBank read them. Usage: XactBuild GameAudio.xap [outputFolder]
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace XactBuild
{
    /// <summary>
    /// One block of the .xap: the name line before its brace, its "Key = Value;" pairs and its
    /// nested blocks in file order. A repeated key keeps its last value.
    /// </summary>
    class Node
    {
        public string Name;
        public Dictionary<string, string> Values = new Dictionary<string, string>();
        public List<Node> Children = new List<Node>();

        public IEnumerable<Node> All(string name)
        {
            return Children.Where(c => c.Name == name);
        }

        /// <summary>
        /// All keeps file order. One takes the first child with that name and throws
        /// InvalidOperationException when there is none, which is how a missing required block
        /// surfaces.
        /// </summary>
        public Node One(string name)
        {
            return Children.First(c => c.Name == name);
        }

        /// <summary>
        /// An absent key gives the fallback, null by default, so callers pass the .xap default
        /// where a key may be left out, such as an Instance Limit of 255.
        /// </summary>
        public string Get(string key, string fallback = null)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : fallback;
        }
    }

    /// <summary>
    /// One wave file's channel count, sample rate and raw sample bytes. Its position in the wave
    /// list is the index that sounds store.
    /// </summary>
    class Wave
    {
        public string Name;
        public int Channels;
        public int Rate;
        public byte[] Data;
    }

    static class Program
    {
        /// <summary>
        /// The volume byte written for each category, sound and clip.
        /// </summary>
        const byte VolumeZeroDecibels = 180;

        static int Main(string[] args)
        {
            // The .xap path is required and the output folder defaults to the .xap's own folder.
            // Wave paths in the .xap are relative to that folder and use backslashes, which are
            // turned into the local separator.
            string xapPath = args[0];
            string folder = Path.GetDirectoryName(Path.GetFullPath(xapPath));
            string output = args.Length > 1 ? args[1] : folder;
            Node project = Parse(File.ReadAllLines(xapPath));

            Node settings = project.One("Global Settings");
            Node waveBank = project.One("Wave Bank");
            Node soundBank = project.One("Sound Bank");

            // Sounds store a category as its index in this list, which follows the settings'
            // order. Waves are read in bank order, which is both the wave bank's entry order and
            // the index sounds refer to.
            List<string> categories = settings.All("Category").Select(c => c.Get("Name")).ToList();
            List<Wave> waves = waveBank.All("Wave").Select(w => ReadWave(w.Get("Name"),
                Path.Combine(folder, w.Get("File").Replace('\\', Path.DirectorySeparatorChar)))).ToList();

            // Each output file is named by its block's Windows File value.
            File.WriteAllBytes(Path.Combine(output, settings.Get("Windows File")), WriteSettings(settings));
            File.WriteAllBytes(Path.Combine(output, waveBank.Get("Windows File")), WriteWaveBank(waveBank.Get("Name"), waves));
            File.WriteAllBytes(Path.Combine(output, soundBank.Get("Windows File")),
                WriteSoundBank(soundBank, categories, waves.Select(w => w.Name).ToList()));
            return 0;
        }

        /// <summary>
        /// Reads the .xap layout: "Key = Value;" lines, and a name line opening a "{ ... }" block.
        /// </summary>
        static Node Parse(string[] lines)
        {
            // The stack holds the blocks still open, with an unnamed root at the bottom. pending
            // keeps the last bare line, which names the block that the next "{" opens.
            Stack<Node> open = new Stack<Node>();
            open.Push(new Node { Name = "" });
            string pending = null;
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line == "{")
                {
                    Node child = new Node { Name = pending };
                    open.Peek().Children.Add(child);
                    open.Push(child);
                }
                else if (line == "}")
                {
                    open.Pop();
                }
                else if (line.EndsWith(";") && line.Contains(" = "))
                {
                    int split = line.IndexOf(" = ");
                    // The value drops " = " and the trailing semicolon. In "Name = Music;" split
                    // is 4, so the value starts at 7 with length 13 - 4 - 4 = 5, giving Music.
                    open.Peek().Values[line.Substring(0, split)] = line.Substring(split + 3, line.Length - split - 4);
                }
                else if (line.Length > 0)
                {
                    pending = line;
                }
            }
            // With balanced braces only the root is left, and its children are the top-level
            // blocks.
            return open.Peek();
        }

        static Wave ReadWave(string name, string path)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                // Skips the 12-byte RIFF header (RIFF, size, WAVE), then walks the chunks by their
                // sizes until a data chunk fills Data.
                reader.ReadBytes(12);
                Wave wave = new Wave { Name = name };
                // A file with no data chunk reads past the end, and ReadInt32 throws
                // EndOfStreamException.
                while (wave.Data == null)
                {
                    string chunk = Encoding.ASCII.GetString(reader.ReadBytes(4));
                    int size = reader.ReadInt32();
                    if (chunk == "fmt ")
                    {
                        byte[] format = reader.ReadBytes(size);
                        // Format tag 1 is PCM and the field at 14 is bits per sample. Anything
                        // else is refused, because the wave bank entry is always written as 16-bit
                        // PCM. Channels sit at offset 2 and the sample rate at 4.
                        if (BitConverter.ToInt16(format, 0) != 1 || BitConverter.ToInt16(format, 14) != 16)
                            throw new InvalidDataException(path + " is not 16-bit PCM");
                        wave.Channels = BitConverter.ToInt16(format, 2);
                        wave.Rate = BitConverter.ToInt32(format, 4);
                    }
                    else if (chunk == "data")
                        wave.Data = reader.ReadBytes(size);
                    else
                        reader.ReadBytes(size);
                }
                return wave;
            }
        }

        static void WriteStrings(BinaryWriter writer, IEnumerable<string> names)
        {
            foreach (string name in names)
            {
                // Names are ASCII, each ended by one zero byte and written back to back. The sound
                // bank's name length counts each name plus that byte.
                writer.Write(Encoding.ASCII.GetBytes(name));
                writer.Write((byte)0);
            }
        }

        static void WriteName64(BinaryWriter writer, string name)
        {
            // A fixed 64-byte field padded with zeros. A name longer than 64 characters makes
            // GetBytes throw ArgumentException.
            byte[] bytes = new byte[64];
            Encoding.ASCII.GetBytes(name, 0, name.Length, bytes, 0);
            writer.Write(bytes);
        }

        static void Patch(BinaryWriter writer, long at, uint value)
        {
            // Writes into an earlier reserved slot, then returns to the end. Sections can
            // therefore be written first and their offsets filled in once known.
            long here = writer.BaseStream.Position;
            writer.BaseStream.Position = at;
            writer.Write(value);
            writer.BaseStream.Position = here;
        }

        static byte[] WriteSettings(Node settings)
        {
            List<Node> categories = settings.All("Category").ToList();
            List<Node> variables = settings.All("Variable").ToList();

            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            // Header fields come first, then counts of categories and variables, with zeros for
            // the sections this builder leaves empty.
            writer.Write(Encoding.ASCII.GetBytes("XGSF"));
            writer.Write((ushort)46);              // tool version
            writer.Write((ushort)42);              // format version
            writer.Write((ushort)0);               // checksum
            writer.Write(0L);                      // last modified
            writer.Write((byte)1);                 // Windows
            writer.Write((ushort)categories.Count);
            writer.Write((ushort)variables.Count);
            writer.Write((ushort)0);
            writer.Write((ushort)0);
            writer.Write((ushort)0);               // RPC curves
            writer.Write((ushort)0);               // DSP presets
            writer.Write((ushort)0);               // DSP parameters
            // Eleven offset slots are reserved as zeros. Four are patched below (categories,
            // variables, category names, variable names), and the rest stay zero.
            long offsets = stream.Position;
            for (int i = 0; i < 11; i++)
                writer.Write(0u);

            Patch(writer, offsets, (uint)stream.Position);
            foreach (Node category in categories)
            {
                // Instance Limit defaults to 255 and must fit a byte, otherwise byte.Parse throws
                // OverflowException. Public 1 becomes flag 2.
                writer.Write(byte.Parse(category.Get("Instance Limit", "255")));
                writer.Write((ushort)0);           // fade in
                writer.Write((ushort)0);           // fade out
                writer.Write((byte)0);             // crossfade and instance behaviour
                writer.Write((ushort)0);
                writer.Write(VolumeZeroDecibels);
                writer.Write((byte)(category.Get("Public") == "1" ? 2 : 0));
            }

            Patch(writer, offsets + 4, (uint)stream.Position);
            // A public per-cue variable (Public 1, Global 0) gets flags 1 | 4 = 5. Initial value,
            // minimum and maximum follow as floats, each 0 when absent.
            foreach (Node variable in variables)
            {
                // Flags: 1 public, 4 per cue (not global).
                writer.Write((byte)((variable.Get("Public") == "1" ? 1 : 0) | (variable.Get("Global") == "0" ? 4 : 0)));
                writer.Write(float.Parse(variable.Get("Initial Value", "0")));
                writer.Write(float.Parse(variable.Get("Minimum", "0")));
                writer.Write(float.Parse(variable.Get("Maximum", "0")));
            }

            // The name tables come last, in the same order as the records above, so a record's
            // index is also its name's index.
            Patch(writer, offsets + 24, (uint)stream.Position);
            WriteStrings(writer, categories.Select(c => c.Get("Name")));
            Patch(writer, offsets + 28, (uint)stream.Position);
            WriteStrings(writer, variables.Select(v => v.Get("Name")));
            return stream.ToArray();
        }

        static byte[] WriteWaveBank(string bankName, List<Wave> waves)
        {
            const int EntrySize = 24;
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Encoding.ASCII.GetBytes("WBND"));
            writer.Write(46);                      // content version
            writer.Write(44);                      // header version
            // The header is the magic, two version ints and five offset/length pairs: 4 + 4 + 4 +
            // 40 = 52. Bank data is flags, count, 64-byte name, entry size, entry-name size and
            // alignment, 84 bytes, so entries start at 136. With two waves the play region starts
            // at 136 + 48 = 184.
            int bankDataOffset = 4 + 4 + 4 + 5 * 8;
            int bankDataLength = 4 + 4 + 64 + 4 + 4 + 4;
            int entriesOffset = bankDataOffset + bankDataLength;
            int playRegionOffset = entriesOffset + waves.Count * EntrySize;
            int playRegionLength = waves.Sum(w => w.Data.Length);
            // The pairs describe the bank data, the entries, two empty sections and the play
            // region.
            int[] segments = { bankDataOffset, bankDataLength, entriesOffset, waves.Count * EntrySize, 0, 0, 0, 0, playRegionOffset, playRegionLength };
            foreach (int value in segments)
                writer.Write(value);

            writer.Write(0);                       // flags: in memory
            writer.Write(waves.Count);
            WriteName64(writer, bankName);
            writer.Write(EntrySize);
            writer.Write(0);                       // no entry names
            writer.Write(4);                       // alignment

            // offset is each wave's start within the play region: the running sum of earlier data
            // lengths, in the order the data is appended below.
            int offset = 0;
            foreach (Wave wave in waves)
            {
                // blockAlign is bytes per frame, two per channel at 16 bits. The format word packs
                // channels, rate and block alignment into shifted fields with the top bit set.
                int blockAlign = wave.Channels * 2;
                // PCM, channels, rate, block alignment, 16 bits.
                int format = (wave.Channels << 2) | (wave.Rate << 5) | (blockAlign << 23) | (1 << 31);
                // The first field is the sample frame count shifted left by four. For a stereo
                // wave blockAlign is 4, so 88200 bytes are 22050 frames, written as 352800.
                writer.Write((wave.Data.Length / blockAlign) << 4);
                writer.Write(format);
                writer.Write(offset);
                writer.Write(wave.Data.Length);
                writer.Write(0);                   // loop start
                writer.Write(0);                   // loop length
                offset += wave.Data.Length;
            }
            // Sample data follows the entries directly and in entry order, matching the offsets
            // written above.
            foreach (Wave wave in waves)
                writer.Write(wave.Data);
            return stream.ToArray();
        }

        static byte[] WriteSoundBank(Node soundBank, List<string> categories, List<string> waveNames)
        {
            List<Node> sounds = soundBank.All("Sound").ToList();
            // Sound names are kept so that each cue's Sound Entry can be mapped to the position of
            // its sound record.
            List<Node> cues = soundBank.All("Cue").ToList();
            List<string> soundNames = sounds.Select(s => s.Get("Name")).ToList();

            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Encoding.ASCII.GetBytes("SDBK"));
            writer.Write((ushort)46);              // tool version
            writer.Write((ushort)43);              // format version
            writer.Write((ushort)0);               // checksum
            writer.Write(0L);                      // last modified
            writer.Write((byte)1);                 // Windows
            // Every cue is counted as simple. The sound count follows, then the summed cue name
            // length, each name plus its zero byte.
            writer.Write((ushort)cues.Count);      // simple cues
            writer.Write((ushort)0);               // complex cues
            writer.Write((ushort)0);
            writer.Write((ushort)0);
            writer.Write((byte)1);                 // wave banks
            writer.Write((ushort)sounds.Count);
            int namesLength = cues.Sum(c => c.Get("Name").Length + 1);
            writer.Write((ushort)namesLength);
            writer.Write((ushort)0);
            // Ten offset slots are reserved. Three are patched: the cue table at 0, the cue names
            // at 8 and the wave bank name at 24.
            long offsets = stream.Position;
            for (int i = 0; i < 10; i++)
                writer.Write(0u);

            Patch(writer, offsets + 24, (uint)stream.Position);
            // The wave bank name is read from the first sound's wave entry only, and one wave bank
            // is declared above.
            WriteName64(writer, soundBank.One("Sound").One("Track").One("Play Wave Event").One("Wave Entry").Get("Bank Name"));

            Patch(writer, offsets + 8, (uint)stream.Position);
            WriteStrings(writer, cues.Select(c => c.Get("Name")));

            // Each sound is complex: one clip whose event plays its wave, once or looping.
            long[] soundOffsets = new long[sounds.Count];
            for (int i = 0; i < sounds.Count; i++)
            {
                Node sound = sounds[i];
                Node play = sound.One("Track").One("Play Wave Event");
                // Each sound's start is recorded so the cues, written later, can point at it.
                soundOffsets[i] = stream.Position;
                writer.Write((byte)1);             // complex
                // The category is stored as its index in the category list read from the settings.
                writer.Write((ushort)categories.IndexOf(sound.One("Category Entry").Get("Name")));
                writer.Write(VolumeZeroDecibels);
                writer.Write((short)0);            // pitch
                writer.Write((byte)0);             // priority
                writer.Write((ushort)0);
                writer.Write((byte)1);             // clips
                writer.Write(VolumeZeroDecibels);
                // Points at the clip's event data. This uint (4 bytes) plus the two ushorts after
                // it (2 + 2) bring the position to the event count byte.
                writer.Write((uint)(stream.Position + 4 + 2 + 2));
                writer.Write((ushort)0);           // no filter
                writer.Write((ushort)0);
                writer.Write((byte)1);             // events
                writer.Write(1u);                  // play wave, at time 0
                writer.Write((ushort)0);
                writer.Write((byte)0);
                writer.Write((byte)0);
                // The wave is stored as its index in the wave list, found by its Entry Name.
                writer.Write((ushort)waveNames.IndexOf(play.One("Wave Entry").Get("Entry Name")));
                writer.Write((byte)0);             // wave bank
                // Loop Count is written as given: 0, the default, plays once, and 255 loops.
                writer.Write(byte.Parse(play.Get("Loop Count", "0")));
                writer.Write((ushort)0);
                writer.Write((ushort)0);
            }

            // The cue table is written after the sounds because only then are all sound offsets
            // known. Each simple cue is a zero flags byte and its sound's offset. A Sound Entry
            // naming no sound gives index -1, and soundOffsets throws IndexOutOfRangeException.
            Patch(writer, offsets, (uint)stream.Position);
            foreach (Node cue in cues)
            {
                writer.Write((byte)0);
                writer.Write((uint)soundOffsets[soundNames.IndexOf(cue.One("Sound Entry").Get("Name"))]);
            }
            return stream.ToArray();
        }
    }
}
