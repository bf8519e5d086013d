// Stands in for the remote socket service that 017's RemoteSocketClient connects to: a real
// Socket.IO server (Engine.IO 3 clients allowed) on 127.0.0.1. Usage: node server.js PORT
//  - "echo": acknowledges with the payload it got;
//  - "broadcast": sends the payload back to the sender as a "message" event;
//  - every client gets a "welcome" event on connect.
const { Server } = require('socket.io');
const port = parseInt(process.argv[2] || '0', 10);
const io = new Server(port, { allowEIO3: true });
io.on('connection', (socket) => {
  socket.emit('welcome', { id: socket.id });
  socket.on('echo', (data, ack) => { if (typeof ack === 'function') ack(data); });
  socket.on('broadcast', (data) => { socket.emit('message', data); });
});
console.log('listening ' + port);
