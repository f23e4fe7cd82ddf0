// Stand-in for the game's server: sign-in (sign/sign) and coupons (sign/coupon) on loopback.
// Coupons come from coupons.txt (tab-separated, header line of column names).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

public class GameServer
{
    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, JsonObject> coupons = new Dictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase);

    public GameServer(int port, string couponFile)
    {
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        string[] lines = File.ReadAllLines(couponFile);
        string[] columns = lines[0].Split('\t');
        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Trim().Length == 0)
                continue;
            string[] cells = lines[i].Split('\t');
            JsonObject reward = new JsonObject();
            reward["result"] = 1;
            for (int c = 1; c < columns.Length && c < cells.Length; c++)
            {
                long value = long.Parse(cells[c]);
                if (value != 0)
                    reward[columns[c]] = value;
            }
            coupons[cells[0]] = reward;
        }
    }

    public void Start()
    {
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener.Close();
    }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (HttpListenerException) { return; }
            catch (ObjectDisposedException) { return; }
            try { Answer(context); }
            catch (Exception ex) { Reply(context, 400, "{\"error\":" + JsonSerializer.Serialize(ex.Message) + "}"); }
        }
    }

    void Answer(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath;
        if (context.Request.HttpMethod != "POST" || (path != "/sign/sign" && path != "/sign/coupon"))
        {
            Reply(context, 404, "{\"error\":\"not found\"}");
            return;
        }
        string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
        JsonObject request = JsonNode.Parse(body).AsObject();
        if (path == "/sign/sign")
        {
            string uuid = request.ContainsKey("uuid") ? (string)request["uuid"] : null;
            if (string.IsNullOrEmpty(uuid))
                uuid = Guid.NewGuid().ToString("N");
            Reply(context, 200, new JsonObject { ["result"] = 0, ["uuid"] = uuid }.ToJsonString());
            return;
        }
        string code = request.ContainsKey("CouponCode") ? (string)request["CouponCode"] : "";
        JsonObject reward;
        if (coupons.TryGetValue((code ?? "").Trim(), out reward))
            Reply(context, 200, reward.ToJsonString());
        else
            Reply(context, 200, "{\"result\":-2}");
    }

    static void Reply(HttpListenerContext context, int status, string json)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(json);
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        int port = 8400;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--port")
                port = int.Parse(args[i + 1]);
        }
        GameServer server = new GameServer(port, Path.Combine(AppContext.BaseDirectory, "coupons.txt"));
        server.Start();
        Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/");
        new ManualResetEvent(false).WaitOne();
    }
}
