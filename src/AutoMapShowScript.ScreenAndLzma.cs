/*
 * Converts the main orthographic camera's view into world-space width and height, and compresses
 * or expands whole files with the SevenZip LZMA coder. CompressFileLZMA writes the encoder's
 * property bytes, then the uncompressed length as eight BitConverter bytes, then the encoded data.
 * DecompressFileLZMA reads five property bytes and that length back in the same order before
 * decoding, so the two layouts must stay in step.
 */
using UnityEngine;

public partial class AutoMapShowScript : MonoBehaviour {
    float getScreenWidthInGame() {
        float l_cameraHeightHalf = Camera.main.GetComponent<Camera>().orthographicSize;
        float l_width = Screen.width;
        float l_height = Screen.height;
        // Width follows from the aspect ratio: with orthographicSize 5 on a 1920x1080 screen, the
        // height is 10 and the width is 1920/1080*10, about 17.78 units.
        float l_widthInGame = l_width / l_height * (l_cameraHeightHalf * 2);
        return l_widthInGame;
    }

    float getScreenHeightInGame() {
        float l_cameraHeightHalf = Camera.main.GetComponent<Camera>().orthographicSize;
        // orthographicSize is half the visible height, so it is doubled here.
        float l_heightInGame = l_cameraHeightHalf * 2;
        return l_heightInGame;
    }

    static void CompressFileLZMA(string inFile, string outFile)
    {
        SevenZip.Compression.LZMA.Encoder coder = new SevenZip.Compression.LZMA.Encoder();
        System.IO.FileStream input = new System.IO.FileStream(inFile, System.IO.FileMode.Open);
        System.IO.FileStream output = new System.IO.FileStream(outFile, System.IO.FileMode.Create);

        // Write the encoder properties
        coder.WriteCoderProperties(output);

        // Write the decompressed file size.
        output.Write(System.BitConverter.GetBytes(input.Length), 0, 8);

        // Encode the file.
        coder.Code(input, output, input.Length, -1, null);
        output.Flush();
        output.Close();
        input.Close();
    }

    static void DecompressFileLZMA(string inFile, string outFile)
    {
        SevenZip.Compression.LZMA.Decoder coder = new SevenZip.Compression.LZMA.Decoder();
        System.IO.FileStream input = new System.IO.FileStream(inFile, System.IO.FileMode.Open);
        System.IO.FileStream output = new System.IO.FileStream(outFile, System.IO.FileMode.Create);

        // Read the decoder properties
        byte[] properties = new byte[5];
        input.Read(properties, 0, 5);

        // Read in the decompress file size.
        byte[] fileLengthBytes = new byte[8];
        input.Read(fileLengthBytes, 0, 8);
        // BitConverter uses the machine's byte order, so the length reads back correctly only
        // where it was written with the same endianness.
        long fileLength = System.BitConverter.ToInt64(fileLengthBytes, 0);

        // Decompress the file.
        coder.SetDecoderProperties(properties);
        // The decoder is told how many bytes to produce from the stored length, which sets where
        // output stops.
        coder.Code(input, output, input.Length, fileLength, null);
        output.Flush();
        output.Close();
        input.Close();
    }
}
