// Stands in for the player transformation service (playerTransformation.jar) that 015's PlayerTransformation
// runs with java: it injects the map it is given into the raw player file and writes the player file (SWF).
//   java -jar playerTransformation.jar <raw player .swf> <map .xml> <output .swf> <isPDFRequest> <culture> [<socket port>]
// Without a port it prints its result on standard output; with one it sends the result to the caller's socket
// on localhost. The result is "Player SWF Transformation Completed", or an error text.
// The map goes into the player as a DefineBinaryData tag (87) after the player's header.
import java.io.ByteArrayOutputStream;
import java.io.IOException;
import java.io.OutputStream;
import java.net.InetAddress;
import java.net.Socket;
import java.nio.charset.StandardCharsets;
import java.nio.file.Files;
import java.nio.file.Paths;

public class PlayerTransformation {
    private static final String COMPLETED = "Player SWF Transformation Completed";
    private static final int DEFINE_BINARY_DATA = 87;

    public static void main(String[] args) throws IOException {
        String result;
        try {
            if (args.length < 5) {
                throw new IllegalArgumentException("usage: <raw player .swf> <map .xml> <output .swf> <isPDFRequest> <culture> [<socket port>]");
            }
            byte[] player = Files.readAllBytes(Paths.get(args[0]));
            byte[] map = Files.readAllBytes(Paths.get(args[1]));
            Files.write(Paths.get(args[2]), inject(player, map));
            result = COMPLETED;
        } catch (Exception e) {
            result = "Error: " + e;
        }
        if (args.length >= 6) {
            send(result, Integer.parseInt(args[5]));
        } else {
            System.out.println(result);
        }
    }

    /** The player with the map as a DefineBinaryData tag after its header, and its file length set. */
    private static byte[] inject(byte[] player, byte[] map) throws IOException {
        if (player.length < 9 || player[0] != 'F' || player[1] != 'W' || player[2] != 'S') {
            throw new IOException("the raw player file is not an uncompressed SWF file");
        }
        int rectBits = 5 + 4 * ((player[8] & 0xff) >> 3);
        int headerEnd = 8 + (rectBits + 7) / 8 + 4;
        ByteArrayOutputStream swf = new ByteArrayOutputStream();
        swf.write(player, 0, headerEnd);
        writeLittleEndian(swf, (DEFINE_BINARY_DATA << 6) | 0x3f, 2);
        writeLittleEndian(swf, 6 + map.length, 4);
        writeLittleEndian(swf, 1, 2); // character id
        writeLittleEndian(swf, 0, 4); // reserved
        swf.write(map);
        swf.write(player, headerEnd, player.length - headerEnd);
        byte[] bytes = swf.toByteArray();
        for (int i = 0; i < 4; i++) {
            bytes[4 + i] = (byte) (bytes.length >> (8 * i));
        }
        return bytes;
    }

    private static void writeLittleEndian(ByteArrayOutputStream out, int value, int size) {
        for (int i = 0; i < size; i++) {
            out.write(value >> (8 * i));
        }
    }

    /** The caller listens on one of localhost's addresses: each is tried in turn. */
    private static void send(String result, int port) throws IOException {
        IOException failure = null;
        for (InetAddress address : InetAddress.getAllByName("localhost")) {
            try (Socket socket = new Socket(address, port)) {
                OutputStream out = socket.getOutputStream();
                out.write(result.getBytes(StandardCharsets.US_ASCII));
                out.flush();
                return;
            } catch (IOException e) {
                failure = e;
            }
        }
        throw failure;
    }
}
