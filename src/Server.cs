/*
 * Holds one server's listing fields and fills them from a text record of comma-separated key:value
 * pairs. The string constructor splits the record and matches each key by exact name. Numeric
 * fields go through int.Parse, ip goes through Helper.GetDnsToUrl, and unknown keys are ignored.
 * GetPrompt, GetArea and GetZone return the stored text. When that text is null or empty, they
 * return a localized message, a sort_id-based label or Config.zone instead.
 */
using System;

public class Server
{
    public int id;
    public string name;
    public string ip;
    public int state;
    public int type;
    public int load;
    public int sort_id;
    public string region;
    public int queue;
    public int user_count;	//服务器在线用户人数
    public string server_zone;
    public string payurl;
    public string sqlurl;
    public string area;
    public string prompt;	//服务器特定提示(自定义)

    public Server()
    {
    }

    /// <summary>
    /// An empty string leaves every field at its default. A null string passes this check and then
    /// throws NullReferenceException at Split. When a key repeats in the record, the last value
    /// wins.
    /// </summary>
    public Server(string str)
    {
        if (str != string.Empty)
        {
            string[] tmp1 = str.Split(',');
            foreach (string a in tmp1)
            {
                // Each item must contain ':', including any empty item after a trailing comma;
                // otherwise tmp2[1] throws IndexOutOfRangeException. Only the text between the
                // first and second colon is kept, so "ip:a:b" passes "a" to GetDnsToUrl.
                string[] tmp2 = a.Split(':');
                string left = tmp2[0];
                string right = tmp2[1];
                if (left == "id")
                {
                    // int.Parse throws FormatException on non-numeric text, which aborts the
                    // constructor partway through the record.
                    this.id = int.Parse(right);
                }
                else if (left == "name")
                {
                    this.name = right;
                }
                else if (left == "ip")
                {
                    this.ip = Helper.GetDnsToUrl(right);
                }
                else if (left == "state")
                {
                    this.state = int.Parse(right);
                }
                else if (left == "type")
                {
                    this.type = int.Parse(right);
                }
                else if (left == "load")
                {
                    this.load = int.Parse(right);
                }
                else if (left == "region")
                {
                    this.region = right;
                }
                else if (left == "queue")
                {
                    this.queue = int.Parse(right);
                }
                else if (left == "user_count")
                {
                    this.user_count = int.Parse(right);
                }
                else if (left == "server_zone")
                {
                    this.server_zone = right;
                }
                else if (left == "payurl")
                {
                    this.payurl = right;
                }
                else if ( left == "sqlurl" )
                {
                    this.sqlurl = right;
                }
                else if (left == "sort_id")
                {
                    this.sort_id = int.Parse(right);
                }
                else if (left == "area")
                {
                    this.area = right;
                }
                else if (left == "prompt")
                {
                    this.prompt = right;
                }
            }
        }
    }
    
    /// <summary>
    /// 获取服务器提示
    /// </summary>
    /// <returns></returns>
    public string GetPrompt()
    {
        if (prompt == null || prompt.Equals(string.Empty))
        {
            return Localization.Get("Tip_box_message_4");
        }
        else
        {
            return prompt;
        }
    }

    /// <summary>
    /// 获取服务器分区
    /// </summary>
    /// <returns></returns>
    public string GetArea()
    {
        if (area == null || area.Equals(string.Empty))
        {
            // With no area, the label is sort_id followed by localized text. For example, sort_id
            // 7 gives "7" plus the text for Tip_box_server_1.
            return this.sort_id + Localization.Get("Tip_box_server_1"); //前缀
        }
        else
        {
            return area;
        }
    }

    public string GetZone
    {
        get
        {
            if (server_zone == null || server_zone == string.Empty)
            {
                // Falls back to the global Config.zone when the record carried no server_zone.
                return Config.zone;
            }
            else
            {
                return server_zone;
            }
        }
    }
}
