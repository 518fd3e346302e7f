// Replaces the community WWUtils.Audio.WAV snippet: reads 16-bit PCM WAV bytes into float samples.
using System;
using System.Text;

namespace WWUtils.Audio
{
    public class WAV
    {
        /// <summary>
        /// Only the first channel is decoded. This stub has no RightChannel or ChannelCount, unlike
        /// the snippet it imitates.
        /// </summary>
        public float[] LeftChannel { get; private set; }
        public int SampleCount { get; private set; }
        public int Frequency { get; private set; }

        public WAV(byte[] wav)
        {
            int channels = 1, pos = 12;
            while (pos + 8 <= wav.Length)
            {
                string id = Encoding.ASCII.GetString(wav, pos, 4);
                int size = BitConverter.ToInt32(wav, pos + 4);
                if (id == "fmt ")
                {
                    channels = BitConverter.ToInt16(wav, pos + 10);
                    Frequency = BitConverter.ToInt32(wav, pos + 12);
                }
                else if (id == "data")
                {
                    size = Math.Min(size, wav.Length - pos - 8);
                    SampleCount = size / 2 / channels;
                    LeftChannel = new float[SampleCount];
                    for (int i = 0; i < SampleCount; i++)
                        LeftChannel[i] = BitConverter.ToInt16(wav, pos + 8 + i * 2 * channels) / 32768f;
                    break;
                }
                pos += 8 + size + (size & 1);
            }
        }

        public override string ToString()
        {
            return string.Format("[WAV: SampleCount={0}, Frequency={1}]", SampleCount, Frequency);
        }
    }
}
