/*
 * MGCB importer and processor for effects written as GLSL pixel shaders, since MGCB's HLSL effect
 * compiler needs Wine here. A .glfx file names its technique (#technique NAME) and holds one pixel
 * shader per pass (#pass NAME). Each "uniform float X;" becomes an effect parameter kept in the
 * pass's vec4 constant buffer, and "uniform sampler2D X;" the texture that SpriteBatch binds. The
 * result is the MGFX binary that Content.Load<Effect> reads on DesktopGL; SpriteBatch's own vertex
 * shader supplies the varyings vFrontColor and vTexCoord0.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;

namespace GlslEffect
{
    [ContentImporter(".glfx", DisplayName = "GLSL Effect Importer", DefaultProcessor = "GlslEffectProcessor")]
    public class GlslEffectImporter : ContentImporter<EffectContent>
    {
        public override EffectContent Import(string filename, ContentImporterContext context)
        {
            return new EffectContent { EffectCode = File.ReadAllText(filename), Identity = new ContentIdentity(filename) };
        }
    }

    [ContentProcessor(DisplayName = "GLSL Effect Processor")]
    public class GlslEffectProcessor : ContentProcessor<EffectContent, CompiledEffectContent>
    {
        const string BufferName = "ps_uniforms_vec4";
        const int ClassScalar = 0, ClassObject = 3, TypeSingle = 3, TypeTexture2D = 7;

        public override CompiledEffectContent Process(EffectContent input, ContentProcessorContext context)
        {
            string technique = Regex.Match(input.EffectCode, @"#technique\s+(\w+)").Groups[1].Value;
            List<string> floats = new List<string>();
            List<string> samplers = new List<string>();
            foreach (Match m in Regex.Matches(input.EffectCode, @"uniform\s+(float|sampler2D)\s+(\w+)\s*;"))
            {
                List<string> list = m.Groups[1].Value == "float" ? floats : samplers;
                if (!list.Contains(m.Groups[2].Value))
                    list.Add(m.Groups[2].Value);
            }

            // Each float takes the x of one vec4 of the constant buffer.
            string header = "#ifdef GL_ES\nprecision mediump float;\nprecision mediump int;\n#endif\n" +
                "uniform vec4 " + BufferName + "[" + Math.Max(floats.Count, 1) + "];\n";
            for (int i = 0; i < floats.Count; i++)
                header += "#define " + floats[i] + " " + BufferName + "[" + i + "].x\n";

            List<KeyValuePair<string, string>> passes = new List<KeyValuePair<string, string>>();
            foreach (Match m in Regex.Matches(input.EffectCode, @"#pass\s+(\w+)\s*\n(.*?)(?=#pass|\z)", RegexOptions.Singleline))
            {
                string code = Regex.Replace(m.Groups[2].Value, @"uniform\s+float\s+\w+\s*;", "");
                passes.Add(new KeyValuePair<string, string>(m.Groups[1].Value, header + code));
            }

            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Encoding.ASCII.GetBytes("MGFX"));
            writer.Write((byte)10);   // MGFX version
            writer.Write((byte)0);    // OpenGL profile
            writer.Write(input.EffectCode.GetHashCode());

            writer.Write(1);          // constant buffers
            writer.Write(BufferName);
            writer.Write((short)(Math.Max(floats.Count, 1) * 16));
            writer.Write(floats.Count);
            for (int i = 0; i < floats.Count; i++)
            {
                writer.Write(i);
                writer.Write((ushort)(i * 16));
            }

            writer.Write(passes.Count);   // shaders, one pixel shader a pass
            foreach (KeyValuePair<string, string> pass in passes)
            {
                writer.Write(false);
                byte[] code = Encoding.ASCII.GetBytes(pass.Value);
                writer.Write(code.Length);
                writer.Write(code);
                writer.Write((byte)samplers.Count);
                for (int i = 0; i < samplers.Count; i++)
                {
                    writer.Write((byte)0);     // sampler2D
                    writer.Write((byte)i);     // texture slot
                    writer.Write((byte)i);     // sampler slot
                    writer.Write(false);       // no sampler state
                    writer.Write(samplers[i]);
                    writer.Write((byte)(floats.Count + i));
                }
                writer.Write((byte)1);
                writer.Write((byte)0);         // constant buffer 0
                writer.Write((byte)0);         // no vertex attributes
            }

            writer.Write(floats.Count + samplers.Count);
            foreach (string name in floats)
                WriteParameter(writer, ClassScalar, TypeSingle, name, true);
            foreach (string name in samplers)
                WriteParameter(writer, ClassObject, TypeTexture2D, name, false);

            writer.Write(1);          // techniques
            writer.Write(technique);
            writer.Write(0);          // annotations
            writer.Write(passes.Count);
            for (int i = 0; i < passes.Count; i++)
            {
                writer.Write(passes[i].Key);
                writer.Write(0);      // annotations
                writer.Write(-1);     // SpriteBatch's vertex shader
                writer.Write(i);
                writer.Write(false);  // blend, depth and rasterizer state left as they are
                writer.Write(false);
                writer.Write(false);
            }
            writer.Write(Encoding.ASCII.GetBytes("MGFX"));
            return new CompiledEffectContent(stream.ToArray());
        }

        static void WriteParameter(BinaryWriter writer, int parameterClass, int type, string name, bool isScalar)
        {
            writer.Write((byte)parameterClass);
            writer.Write((byte)type);
            writer.Write(name);
            writer.Write("");         // semantic
            writer.Write(0);          // annotations
            writer.Write((byte)(isScalar ? 1 : 0));
            writer.Write((byte)(isScalar ? 1 : 0));
            writer.Write(0);          // elements
            writer.Write(0);          // struct members
            if (isScalar)
                writer.Write(0f);
        }
    }
}
