# Stand-in for the game: sends Listener the DSP node records read from stdin, one line a node
# ("id inputs active level name", each node followed at once by its inputs), over one TCP connection.
import socket, struct, sys

port = int(sys.argv[1]) if len(sys.argv) > 1 else 9000
connection = socket.create_connection(('localhost', port))
for line in sys.stdin:
    if line.strip():
        id, inputs, active, level, name = line.split(None, 4)
        connection.sendall(struct.pack('<i32si?i', int(id), name.strip().encode(), int(inputs), active == '1', int(level)))
connection.close()
