// Stand-in for the game's server, which is not here: written from what the client
// (RemoteCommunicationMar, TCPManager, HttpManager) sends and reads. It keeps accounts, sessions and
// lines in memory, answers each request, pushes chat to the players on the line, keeps system mails,
// the creatures offered for rent (by players, and those shipped in offers.txt beside it, read at the
// start), friend requests and one cloud save an account. Loopback only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

/// <summary>
/// Runs an in-memory account and session server on loopback: HTTP requests go through Handle on
/// pool threads, and each TCP client gets its own thread in Serve, with every read or change of
/// shared state taken under m_Lock. Over HTTP, /USR/CON/FLAG returns the RSA public key, which the
/// client needs before it can send the other account requests; those are RSA-decrypted and answered
/// with a status code, and their six-digit codes are printed to the console. Over TCP, each frame
/// is a 4-byte length and then an id and two byte fields. A TCPSIGNIN frame creates a Session with
/// its own AES key and IV and puts it on the line with the fewest sessions. Later frames whose
/// account id matches that session are decrypted with its key and passed to ServerMsg or LogicMsg,
/// whose reply goes back under the same id.
/// </summary>
public class GameServer : IDisposable
{
    //客户端的密文特征码
    const string CHECK_DAT = "CHECKDAT";
    //状态码, as the client's SIGNIN_CODE
    const uint OK = 0, UNDEFINED_ERROR = 1, ACCOUNT_FORM_ERROR = 2, ACCOUNT_LEN_ERROR = 3, PASSWORD_FORM_ERROR = 4,
        PASSWORD_LEN_ERROR = 5, ACCOUNT_IS_REGISTERED = 6, ACCOUNT_IS_SIGNIN = 8, NOT_REQ_OR_NOT_ACT_OR_PWD_ERROR = 11,
        NOT_REQ_OR_IS_ACT_OR_IN_CD = 12, ACTIVATE_CODE_LEN_ERROR = 13, ACC_ERROR_OR_ACTC_ERROR_OR_ISACT = 14,
        NOT_REQ_OR_IN_CD = 15, CAPTCHA_CODE_LEN_ERROR = 16, NOT_REQ_OR_CAPTCHA_ERROR_OR_IN_CD = 17,
        ACC_SAVE_NO_DATA = 19, ACC_SAVE_IN_CD = 20, USER_NOT_ASSISTPKM = 21, CHANGELINE_FAILURE = 24;
    //SER_MSG_TYPE, LOGIC_MSG_TYPE and GL_DAT_TYPE of the client
    const int SM_CHAT_WORLD = 0, SM_CHAT_LINE = 1, SM_MAIL_SYSTEM = 2, SM_FRIEND_MODULE = 0, SM_OFF_LINE_COMBIN_DATA = 2;
    const int DT_CHANGELINE = 0, DT_PUSH_ASSIST_PKM = 1, DT_GET_FRIEND_ASSIST_PKM = 2, DT_GET_SYSTEM_ASSIST_PKM = 3, DT_ADD_FRIEND = 4,
        DT_UPLOAD_SAVE = 5, DT_DOWNLOAD_SAVE = 6;
    //同一帐号两次上传 (或两次下载) 存档的间隔
    static readonly TimeSpan SAVE_CD = TimeSpan.FromSeconds(30);
    const int CODE_LEN = 6;

    class Account
    {
        public string user, pwd, id, actCode, captcha, assistPkm, save;
        public DateTime upAt, downAt;
        public bool activated;
        public HashSet<string> friends = new HashSet<string>();
        //离线时收到的好友请求, pushed at the next sign-in
        public List<byte[]> offline = new List<byte[]>();
    }

    class Session
    {
        public Account acc;
        public NetworkStream stream;
        public byte[] key, iv;
        public int line;
    }

    readonly object m_Lock = new object();
    readonly RSA m_Rsa = RSA.Create(1024);
    readonly Dictionary<string, Account> m_Accounts = new Dictionary<string, Account>();
    readonly Dictionary<string, Session> m_Sessions = new Dictionary<string, Session>();
    readonly List<string> m_SystemMails = new List<string>();
    readonly TcpListener m_Tcp;
    readonly HttpListener m_Http = new HttpListener();
    readonly Random m_Random = new Random();
    int m_NextId = 10000;

    public int LineCount { get; private set; }
    public int TcpPort { get; private set; }
    public int HttpPort { get; private set; }

    public GameServer(int tPort, int hPort, int lineCount = 3)
    {
        LineCount = lineCount;
        m_Tcp = new TcpListener(IPAddress.Loopback, tPort);
        m_Tcp.Start();
        TcpPort = ((IPEndPoint)m_Tcp.LocalEndpoint).Port;
        HttpPort = hPort;
        LoadOffers(Path.Combine(AppContext.BaseDirectory, "offers.txt"));
        m_Http.Prefixes.Add("http://127.0.0.1:" + hPort + "/");
        m_Http.Start();
        new Thread(AcceptLoop) { IsBackground = true }.Start();
        new Thread(HttpLoop) { IsBackground = true }.Start();
    }

    public void Dispose()
    {
        m_Tcp.Stop();
        m_Http.Close();
        lock (m_Lock)
        {
            foreach (Session s in m_Sessions.Values) s.stream.Close();
        }
    }

    //随服务器出借的妖怪: one offer a line, in the server's record form, its first field the id of
    //the lender's own account (which no one signs in to)
    void LoadOffers(string file)
    {
        if (!File.Exists(file)) return;
        foreach (string rec in File.ReadAllLines(file).Where(l => l.Trim() != ""))
        {
            string id = rec.Split(',')[0];
            m_Accounts[id] = new Account { user = id, id = id, assistPkm = rec.Trim() };
        }
    }

    /// <summary>The mail the server would send to the account: its activation or password code.</summary>
    public string MailedCode(string user)
    {
        lock (m_Lock)
        {
            Account a;
            return !m_Accounts.TryGetValue(user, out a) ? null : a.activated ? a.captcha : a.actCode;
        }
    }

    /// <summary>A system mail for every player, fetched with the mail request.</summary>
    public void PostSystemMail(string text)
    {
        lock (m_Lock) m_SystemMails.Add(text);
    }

    #region HTTP
    void HttpLoop()
    {
        while (m_Http.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = m_Http.GetContext(); }
            catch (Exception) { return; }
            ThreadPool.QueueUserWorkItem(_ => Answer(ctx));
        }
    }

    void Answer(HttpListenerContext ctx)
    {
        byte[] body;
        using (MemoryStream ms = new MemoryStream())
        {
            ctx.Request.InputStream.CopyTo(ms);
            body = ms.ToArray();
        }
        byte[] reply = null;
        try
        {
            reply = Handle(ctx.Request.Url.AbsolutePath, body);
        }
        catch (Exception e)
        {
            Console.WriteLine("[GameServer] " + ctx.Request.Url.AbsolutePath + ": " + e.Message);
        }
        ctx.Response.StatusCode = reply == null ? 400 : 200;
        if (reply != null) ctx.Response.OutputStream.Write(reply, 0, reply.Length);
        ctx.Response.Close();
    }

    byte[] Handle(string path, byte[] body)
    {
        if (path == "/USR/CON/FLAG")
        {
            List<object> f = ByteTool.SplitData("b", DockingCS.AesCBCDecrpt(body));
            return f != null && Checked(f) ? DockingCS.AesCBCEncrpt(m_Rsa.ExportSubjectPublicKeyInfo()) : null;
        }
        string pic = path == "/USR/CHANGE/PWD" ? "bbbb" : path == "/USR/SED/ACT" || path == "/USR/SED/CAPTCHA" ? "bb" : "bbb";
        List<object> d = ByteTool.SplitData(pic, RsaDecrypt(body));
        uint st = d == null || !Checked(d) ? UNDEFINED_ERROR : AccountRequest(path, d.Skip(1).Select(o => Encoding.UTF8.GetString((byte[])o)).ToArray());
        return DockingCS.AesCBCEncrpt(ByteTool.CombinData("4", st));
    }

    uint AccountRequest(string path, string[] a)
    {
        lock (m_Lock)
        {
            Account acc;
            m_Accounts.TryGetValue(a[0], out acc);
            switch (path)
            {
                case "/USR/SIGN/UP":
                    {
                        uint st = a[0].Length < 6 || a[0].Length > 40 ? ACCOUNT_LEN_ERROR
                            : a[0].IndexOf('@') < 1 || a[0].IndexOf('.', a[0].IndexOf('@')) < 0 ? ACCOUNT_FORM_ERROR
                            : PasswordRule(a[1]) != OK ? PasswordRule(a[1]) : acc != null ? ACCOUNT_IS_REGISTERED : OK;
                        if (st == OK) m_Accounts[a[0]] = new Account { user = a[0], pwd = a[1], id = (++m_NextId).ToString(), actCode = Mail(a[0], NewCode()) };
                        return st;
                    }
                case "/USR/TO/ACT":
                    if (a[1].Length != CODE_LEN) return ACTIVATE_CODE_LEN_ERROR;
                    if (acc == null || acc.activated || acc.actCode != a[1]) return ACC_ERROR_OR_ACTC_ERROR_OR_ISACT;
                    acc.activated = true;
                    return OK;
                case "/USR/SED/ACT":
                    if (acc == null || acc.activated) return NOT_REQ_OR_IS_ACT_OR_IN_CD;
                    acc.actCode = Mail(acc.user, NewCode());
                    return OK;
                case "/USR/SED/CAPTCHA":
                    if (acc == null || !acc.activated) return NOT_REQ_OR_IN_CD;
                    acc.captcha = Mail(acc.user, NewCode());
                    return OK;
                case "/USR/CHANGE/PWD":
                    if (a[2].Length != CODE_LEN) return CAPTCHA_CODE_LEN_ERROR;
                    if (acc == null || acc.captcha != a[2]) return NOT_REQ_OR_CAPTCHA_ERROR_OR_IN_CD;
                    if (PasswordRule(a[1]) != OK) return PasswordRule(a[1]);
                    acc.pwd = a[1];
                    acc.captcha = null;
                    return OK;
            }
            return UNDEFINED_ERROR;
        }
    }

    static uint PasswordRule(string pwd)
    {
        return pwd.Length < 6 || pwd.Length > 16 ? PASSWORD_LEN_ERROR : pwd.All(char.IsLetterOrDigit) ? OK : PASSWORD_FORM_ERROR;
    }

    string NewCode()
    {
        return m_Random.Next(1000000).ToString("D6");
    }

    //邮件: the code goes to the server's console, as the mail that the player reads
    static string Mail(string user, string code)
    {
        Console.WriteLine("[GameServer] mail to " + user + ": " + code);
        return code;
    }

    static bool Checked(List<object> d)
    {
        return Encoding.UTF8.GetString((byte[])d[0]) == CHECK_DAT;
    }

    //服务器私钥解密, one key-size block at a time
    byte[] RsaDecrypt(byte[] data)
    {
        int len = m_Rsa.KeySize / 8;
        MemoryStream ms = new MemoryStream();
        for (int pos = 0; pos + len <= data.Length; pos += len)
        {
            byte[] b = m_Rsa.Decrypt(data.Skip(pos).Take(len).ToArray(), RSAEncryptionPadding.Pkcs1);
            ms.Write(b, 0, b.Length);
        }
        return ms.ToArray();
    }
    #endregion

    #region TCP
    void AcceptLoop()
    {
        while (true)
        {
            TcpClient c;
            try { c = m_Tcp.AcceptTcpClient(); }
            catch (Exception) { return; }
            new Thread(() => Serve(c)) { IsBackground = true }.Start();
        }
    }

    void Serve(TcpClient client)
    {
        NetworkStream stream = client.GetStream();
        Session own = null;
        try
        {
            byte[] head = new byte[4];
            while (true)
            {
                stream.ReadExactly(head, 0, 4);
                byte[] frame = new byte[BitConverter.ToInt32(head, 0)];
                stream.ReadExactly(frame, 0, frame.Length);
                List<object> f = ByteTool.SplitData("sbb", frame);
                if (f == null) continue;
                string id = (string)f[0];
                lock (m_Lock)
                {
                    if (id == "TCPSIGNIN")
                    {
                        own = SignIn(stream, (byte[])f[1], (byte[])f[2]) ?? own;
                    }
                    else if (own != null && own.acc.id == Encoding.UTF8.GetString((byte[])f[1]))
                    {
                        byte[] dat = DockingCS.AesCBCDecrpt((byte[])f[2], own.key, own.iv, own.key.Length);
                        byte[] reply = id.StartsWith("SERMSG") ? ServerMsg(own, dat) : id.StartsWith("GLOGIC") ? LogicMsg(own, dat) : null;
                        if (reply != null) Send(own, id, reply);
                    }
                }
            }
        }
        catch (Exception) { }
        lock (m_Lock)
        {
            if (own != null && m_Sessions.TryGetValue(own.acc.id, out Session s) && s == own) m_Sessions.Remove(own.acc.id);
        }
        client.Close();
    }

    Session SignIn(NetworkStream stream, byte[] cred, byte[] pub)
    {
        byte[] clientKey = DockingCS.AesCBCDecrpt(pub);
        List<object> d = ByteTool.SplitData("bbb", RsaDecrypt(cred));
        if (clientKey == null) return null;
        Account acc = null;
        uint st = UNDEFINED_ERROR;
        if (d != null && Checked(d))
        {
            m_Accounts.TryGetValue(Encoding.UTF8.GetString((byte[])d[1]), out acc);
            st = acc == null || !acc.activated || acc.pwd != Encoding.UTF8.GetString((byte[])d[2]) ? NOT_REQ_OR_NOT_ACT_OR_PWD_ERROR
                : m_Sessions.ContainsKey(acc.id) ? ACCOUNT_IS_SIGNIN : OK;
        }
        Session s = null;
        byte[] reply = ByteTool.CombinData("4", st);
        if (st == OK)
        {
            s = new Session { acc = acc, stream = stream, key = RandomNumberGenerator.GetBytes(16), iv = RandomNumberGenerator.GetBytes(16) };
            s.line = Enumerable.Range(0, LineCount).OrderBy(l => m_Sessions.Values.Count(o => o.line == l)).First();
            m_Sessions[acc.id] = s;
            reply = ByteTool.CombinData("4b44bb", st, Encoding.UTF8.GetBytes(acc.id), (uint)s.line, (uint)LineCount, s.key, s.iv);
        }
        Write(stream, "TCPSIGNIN", DockingCS.RsaPublicEncrypt(clientKey, reply));
        if (s != null && acc.offline.Count > 0)
        {
            object[] vals = new object[] { SM_OFF_LINE_COMBIN_DATA, acc.offline.Count }.Concat(acc.offline).ToArray();
            Push(s, "RT_LOGIC_MSG", ByteTool.CombinData("ii" + new string('b', acc.offline.Count), vals));
            acc.offline.Clear();
        }
        return s;
    }

    //服务器消息: 0 world chat, 1 line chat, 2 system mail
    byte[] ServerMsg(Session s, byte[] dat)
    {
        int type;
        int pos = ByteTool.PullInt32FromByteArr(dat, 0, out type);
        uint st = OK;
        if (type == SM_MAIL_SYSTEM)
        {
            object[] vals = new object[] { (uint)SM_MAIL_SYSTEM, (uint)m_SystemMails.Count }.Concat(m_SystemMails.Select(m => (object)Encoding.UTF8.GetBytes(m))).ToArray();
            Push(s, "RT_SER_MSG", ByteTool.CombinData("44" + new string('b', m_SystemMails.Count), vals));
        }
        else
        {
            int line = -1;
            if (type == SM_CHAT_LINE) pos = ByteTool.PullInt32FromByteArr(dat, pos, out line);
            byte[] text;
            ByteTool.PullBytesFromByteArr(dat, pos, out text);
            if (type == SM_CHAT_LINE && line != s.line) st = UNDEFINED_ERROR;
            else
            {
                //发送者没有昵称和头像: the client shows the id and its fixed sprite
                foreach (Session to in m_Sessions.Values.Where(o => type == SM_CHAT_WORLD || o.line == line).ToList())
                    Push(to, "RT_SER_MSG", ByteTool.CombinData("4siss", (uint)type, s.acc.id, -1, "", Encoding.UTF8.GetString(text)));
            }
        }
        return ByteTool.CombinData("4", st);
    }

    //游戏逻辑消息: int type, then its data
    byte[] LogicMsg(Session s, byte[] dat)
    {
        int type;
        int pos = ByteTool.PullInt32FromByteArr(dat, 0, out type);
        byte[] rest = dat.Skip(pos).ToArray();
        switch (type)
        {
            case DT_CHANGELINE:
                {
                    List<object> d = ByteTool.SplitData("ii", rest);
                    if (d == null || (int)d[0] != s.line || (int)d[1] < 0 || (int)d[1] >= LineCount)
                        return ByteTool.CombinData("ii", (int)CHANGELINE_FAILURE, 1);
                    s.line = (int)d[1];
                    return ByteTool.CombinData("ii", 0, 0);
                }
            case DT_PUSH_ASSIST_PKM:
                {
                    List<object> d = ByteTool.SplitData("s", rest);
                    if (d == null) return ByteTool.CombinData("4", UNDEFINED_ERROR);
                    s.acc.assistPkm = s.acc.id + "," + d[0];
                    return ByteTool.CombinData("4", OK);
                }
            case DT_GET_FRIEND_ASSIST_PKM:
            case DT_GET_SYSTEM_ASSIST_PKM:
                {
                    //系统的: the offers of the accounts that are not the player's friends
                    List<string> recs = m_Accounts.Values.Where(a => a.assistPkm != null && a != s.acc
                        && s.acc.friends.Contains(a.id) == (type == DT_GET_FRIEND_ASSIST_PKM)).Select(a => a.assistPkm).ToList();
                    return ByteTool.CombinData("4s", OK, recs.Count == 0 ? "0" : string.Join("$", recs));
                }
            case DT_ADD_FRIEND:
                {
                    List<object> d = ByteTool.SplitData("s", rest);
                    Account to = d == null ? null : m_Accounts.Values.FirstOrDefault(a => a.id == (string)d[0] && a.assistPkm != null);
                    if (to == null) return ByteTool.CombinData("4", USER_NOT_ASSISTPKM);
                    s.acc.friends.Add(to.id);
                    byte[] req = ByteTool.CombinData("is", SM_FRIEND_MODULE, s.acc.id);
                    Session online;
                    if (m_Sessions.TryGetValue(to.id, out online)) Push(online, "RT_LOGIC_MSG", req);
                    else to.offline.Add(req);
                    return ByteTool.CombinData("4", OK);
                }
            case DT_UPLOAD_SAVE:
            case DT_DOWNLOAD_SAVE:
                {
                    //云存档: one save an account
                    bool up = type == DT_UPLOAD_SAVE;
                    List<object> d = up ? ByteTool.SplitData("s", rest) : null;
                    DateTime now = DateTime.UtcNow;
                    if (up && d == null) return ByteTool.CombinData("4", UNDEFINED_ERROR);
                    if (now - (up ? s.acc.upAt : s.acc.downAt) < SAVE_CD) return ByteTool.CombinData("4", ACC_SAVE_IN_CD);
                    if (!up && s.acc.save == null) return ByteTool.CombinData("4", ACC_SAVE_NO_DATA);
                    if (up)
                    {
                        s.acc.save = (string)d[0];
                        s.acc.upAt = now;
                        return ByteTool.CombinData("4", OK);
                    }
                    s.acc.downAt = now;
                    return ByteTool.CombinData("4s", OK, s.acc.save);
                }
        }
        return null;
    }

    void Send(Session s, string id, byte[] dat)
    {
        Write(s.stream, id, DockingCS.AesCBCEncrpt(dat, s.key, s.iv, s.key.Length));
    }

    void Push(Session to, string evt, byte[] dat)
    {
        try { Send(to, evt, dat); }
        catch (Exception) { }
    }

    static void Write(NetworkStream stream, string id, byte[] dat)
    {
        byte[] frame = ByteTool.CombinData("sb", id, dat);
        byte[] msg = new byte[4 + frame.Length];
        ByteTool.PushInt32ToByteArr(msg, 0, frame.Length);
        ByteTool.CopyTo(msg, 4, frame, 0, frame.Length);
        stream.Write(msg, 0, msg.Length);
    }
    #endregion
}
