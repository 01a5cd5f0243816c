// Stand-in for the game's GLS directory server over HTTP (not the real one): the XML GLSLoader reads (Varuna's address, the client version, the notices); it also answers the PMS push registration.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;

namespace BF2.Servers
{
	public class Gls : TcpServer
	{
		public Gls(Store store) : base(store)
		{
		}

		protected override ThreadStart Accepted(TcpClient client)
		{
			return () => Serve(client);
		}

		// One GET per connection: /getgameinfo.aspx?... (GLS) or /registeruser.aspx?... (PMS).
		private void Serve(TcpClient client)
		{
			try
			{
				using (client)
				using (NetworkStream stream = client.GetStream())
				{
					StreamReader reader = new StreamReader(stream, Encoding.ASCII);
					string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
					while (!string.IsNullOrEmpty(reader.ReadLine()))
					{
					}
					string path = request.Length > 1 ? request[1].Split('?')[0].ToLowerInvariant() : string.Empty;
					string status = "200 OK", body;
					if (path.EndsWith("/getgameinfo.aspx"))
						body = GameInfo();
					else if (path.EndsWith("/registeruser.aspx"))
						body = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<pms result=\"0\"/>\n";
					else
					{
						status = "404 Not Found";
						body = string.Empty;
					}
					byte[] content = Encoding.UTF8.GetBytes(body);
					byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
					stream.Write(head, 0, head.Length);
					stream.Write(content, 0, content.Length);
				}
			}
			catch (Exception e)
			{
				if (m_store.Settings.Log != null)
					m_store.Settings.Log("Gls: " + e.Message);
			}
		}

		private string GameInfo()
		{
			Settings set = m_store.Settings;
			StringBuilder xml = new StringBuilder();
			xml.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<gameinfo result=\"0\">\n");
			xml.AppendFormat("\t<server1 ip=\"{0}\" port=\"{1}\"/>\n", set.Host, m_store.VarunaPort);
			xml.AppendFormat("\t<client version=\"{0}\"><mod_update_url></mod_update_url></client>\n", SecurityElement.Escape(set.ClientVersion));
			xml.Append("\t<notices>\n");
			lock (m_store.Lock)
			{
				foreach (GlsNotice n in set.Notices)
				{
					xml.AppendFormat("\t\t<notice type=\"{0}\" sn=\"{1}\"><title>{2}</title><contents>{3}</contents><link_url>{4}</link_url><image_url>{5}</image_url></notice>\n",
						n.Type, n.SN, SecurityElement.Escape(n.Title), SecurityElement.Escape(n.Contents), SecurityElement.Escape(n.LinkUrl), SecurityElement.Escape(n.ImageUrl));
				}
			}
			xml.Append("\t</notices>\n</gameinfo>\n");
			return xml.ToString();
		}
	}
}
