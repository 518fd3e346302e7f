// Stand-in for the 7-Zip LZMA SDK's SevenZip.Compression.LZMA Encoder/Decoder: hands on to SharpCompress's LzmaStream.
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip
{
    public interface ICodeProgress
    {
        void SetProgress(long inSize, long outSize);
    }
}

namespace SevenZip.Compression.LZMA
{
    public class Encoder
    {
        readonly LzmaEncoderProperties m_props = new LzmaEncoderProperties(false);

        public void WriteCoderProperties(Stream outStream)
        {
            byte[] props = LzmaStream.Create(m_props, false, new MemoryStream()).Properties;
            outStream.Write(props, 0, props.Length);
        }

        // Compresses inSize bytes of inStream (all of it when negative) to outStream, leaving outStream open.
        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            var buffer = new MemoryStream();
            using (LzmaStream lzma = LzmaStream.Create(m_props, false, buffer))
            {
                CopyBytes(inStream, lzma, inSize);
            }
            byte[] data = buffer.ToArray();
            // LzmaStream writes no header: the properties and length are the caller's to write.
            outStream.Write(data, 0, data.Length);
        }

        internal static void CopyBytes(Stream from, Stream to, long count)
        {
            byte[] buf = new byte[81920];
            while (count != 0)
            {
                int want = count < 0 || count > buf.Length ? buf.Length : (int)count;
                int n = from.Read(buf, 0, want);
                if (n <= 0) break;
                to.Write(buf, 0, n);
                if (count > 0) count -= n;
            }
        }
    }

    public class Decoder
    {
        byte[] m_props;

        public void SetDecoderProperties(byte[] properties)
        {
            m_props = (byte[])properties.Clone();
        }

        // Decodes outSize bytes (to the end of the data when negative) from inStream into outStream; inSize is not relied on.
        // As the SDK's decoder, nothing is read for none (its properties are then not checked).
        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            if (outSize == 0) return;
            using (LzmaStream lzma = LzmaStream.Create(m_props, inStream, -1, outSize, true))
            {
                Encoder.CopyBytes(lzma, outStream, outSize);
            }
        }
    }
}
