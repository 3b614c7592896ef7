# Stand-in for the agent service "OO SafeEraseAgent", another program that is not rebuilt:
# it listens on 127.0.0.1 at the agent's port (FunctionCore.Constants.AgentPort) and answers each PING line with PONG.
import socketserver


class Agent(socketserver.StreamRequestHandler):
    def handle(self):
        for line in self.rfile:
            if line.strip() == b"PING":
                self.wfile.write(b"PONG\n")


socketserver.ThreadingTCPServer.allow_reuse_address = True
socketserver.ThreadingTCPServer(("127.0.0.1", 47950), Agent).serve_forever()
