// Replaces the community SavWav snippet: SavWav.Save writes an AudioClip as a 16-bit PCM WAV file.
using System;
using System.IO;
using UnityEngine;

public static class SavWav
{
    // A relative filename is taken under persistentDataPath; the callers pass full paths under it.
    public static bool Save(string filename, AudioClip clip)
    {
        string path = Path.Combine(Application.persistentDataPath, filename);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        float[] samples = new float[clip.samples * clip.channels];
        clip.GetData(samples, 0);
        int dataBytes = samples.Length * 2;
        using (BinaryWriter w = new BinaryWriter(File.Create(path)))
        {
            w.Write(new[] { 'R', 'I', 'F', 'F' });
            w.Write(36 + dataBytes);
            w.Write(new[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
            w.Write(16);
            w.Write((short)1);                                  // PCM
            w.Write((short)clip.channels);
            w.Write(clip.frequency);
            w.Write(clip.frequency * clip.channels * 2);        // bytes a second
            w.Write((short)(clip.channels * 2));                // block align
            w.Write((short)16);
            w.Write(new[] { 'd', 'a', 't', 'a' });
            w.Write(dataBytes);
            foreach (float s in samples) w.Write((short)Math.Round(Math.Max(-1f, Math.Min(1f, s)) * 32767));
        }
        return true;
    }
}
