// Placeholder entry; the stub server is being written.
public static class Program { public static void Main(string[] args) { } }
