// Stand-in for the network sign-in service that Login asks when NetworkReport is on.
// Usage: NetLogin PORT USER PASSWORD. Listens on http://127.0.0.1:PORT/ and answers
// "true;127.0.0.1;21;USER;PASSWORD" when loginname and pwd are USER and PASSWORD, "false" otherwise.
using System;
using System.Net;
using System.Text;

namespace NetLogin
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string user = args[1], password = args[2];
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", args[0]));
            listener.Start();
            Console.WriteLine("NetLogin listening on port {0}", args[0]);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                bool valid = context.Request.QueryString["loginname"] == user && context.Request.QueryString["pwd"] == password;
                string answer = valid ? string.Format("true;127.0.0.1;21;{0};{1}", user, password) : "false";
                byte[] body = Encoding.UTF8.GetBytes(answer);
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
