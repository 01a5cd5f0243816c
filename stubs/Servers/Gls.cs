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
		// A white 50x50 PNG.
		private const string BlankPicture = "iVBORw0KGgoAAAANSUhEUgAAADIAAAAyCAAAAAA7VNdtAAAAI0lEQVR42mP4TzJgGNUyqmVUy6iWUS2jWka1jGoZ1TLUtAAAaaW6xHjbkMUAAAAASUVORK5CYII=";

		public Gls(Store store) : base(store)
		{
		}

		protected override ThreadStart Accepted(TcpClient client)
		{
			return () => Serve(client);
		}

		// One GET per connection: /getgameinfo.aspx?... (GLS), /registeruser.aspx?... (PMS) or /ID/picture (a Facebook
		// profile picture: a blank one, 50x50 as Facebook's).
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
					string status = "200 OK", body, type = "text/xml; charset=utf-8";
					byte[] content = null;
					if (path.EndsWith("/getgameinfo.aspx"))
						body = GameInfo();
					else if (path.EndsWith("/registeruser.aspx"))
						body = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<pms result=\"" + RegisterUser(request[1]) + "\"/>\n";
					else if (path.EndsWith("/picture"))
					{
						body = string.Empty;
						type = "image/png";
						content = Convert.FromBase64String(BlankPicture);
					}
					else
					{
						status = "404 Not Found";
						body = string.Empty;
					}
					content = content ?? Encoding.UTF8.GetBytes(body);
					byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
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

		// PMS: the user key's device (uk, dk) is stored; 0 is success, 1 a request that lacks them.
		private int RegisterUser(string url)
		{
			uint uk = 0;
			string dk = null;
			string[] parts = url.Split('?');
			foreach (string pair in (parts.Length > 1 ? parts[1] : string.Empty).Split('&'))
			{
				string[] kv = pair.Split('=');
				if (kv[0] == "uk")
					uint.TryParse(kv[1], out uk);
				else if (kv[0] == "dk")
					dk = Uri.UnescapeDataString(kv[1]);
			}
			if (uk == 0 || string.IsNullOrEmpty(dk))
				return 1;
			lock (m_store.Lock)
				m_store.PushDevices[uk] = dk;
			return 0;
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
