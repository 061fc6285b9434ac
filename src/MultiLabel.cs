/*
 * Builds and lays out rich text. ToXmlText, ToXmlLinkBtn and ToXmlImg produce item elements, ToXml
 * wraps them in an items root, and DecodeXml parses them into ItemInfo records. Create then places
 * labels, link buttons and images left to right in a UILayer, wrapping rows at a given width.
 * Character widths are estimated by CharSize instead of measured from the font. The layer's Size
 * reports the total height used, so callers can stack layers.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Collections.Generic;

public class MultiLabel
{
	private static Dictionary<int,int> DicCharWidth = new Dictionary<int, int>();

	public class ItemInfo
    {
        public Color32 color{get;set;}
        public string userData{get;set;}
        public int tag{get;set;}
        public bool bClick{get;set;}
        public int fontSize{get;set;}
        public string strText{get;set;}
		
		public string src{get;set;}
		public Vector2 imageSize{get; set;}
		
    };
    
    public delegate GameObject AnimateDelegate( ItemInfo info);
	/// <summary>
	/// Builds a non-clickable label. Its fixed userdata and tag values are never read by Create's
	/// text path. Escaping keeps quotes and angle brackets in chat text from breaking the parse.
	/// color must be "r,g,b".
	/// </summary>
	public static string ToXmlText(string str,string color,int FontSise)
	{
		string xml = "<label color='"+color
									+"' userdata='aaaa'"
									+" tag='11'"
									+" click='false'"
									+ " fontsize='"+FontSise+"'"
									+">"+System.Security.SecurityElement.Escape(str)
									+"</label>";
									
		return xml;
									
	}
	public static string ToXmlImg(int index)
	{
		string xml = "<image src='temp/001.png' size='20,20' userdata = '"+index+"'/>";
		return xml;
	}
	/// <summary>
	/// Builds a clickable label; tag and userdata travel through ItemInfo to the click callback.
	/// </summary>
	public static string ToXmlLinkBtn(string color,string userdata,int tag,string content,int FontSise)
	{
		string xml = "<label color='"+color+"' userdata='"+System.Security.SecurityElement.Escape(userdata)+"' tag='"+tag+"' click='true' fontsize='"+FontSise+"'>"+System.Security.SecurityElement.Escape(content)+"</label> ";
		return xml;
	}
	public static string ToXml(string str)
	{
		string xml = "<?xml version='1.0' encoding='utf-8'?><items>"
						+str
		                +"</items>";
		return xml;
	}

	/// <summary>
	/// height sets the row spacing at 1.5 times its value: 32 gives rows 48 apart. A height of 0
	/// derives the spacing per item from the image height, button height or font size. The x and y
	/// cursors start at 0.
	/// </summary>
	public static UILayer Create( string strContent, float width,float height, AnimateDelegate ani ,EventDelegate.Callback funcDel, UIWidget.Pivot pivot = UIWidget.Pivot.Left)
    {
		if(width <=0)
			return null;
		float z = 0;
        ArrayList items = DecodeXml(strContent);
		float _height = height *1.5f;
        float x = 0;
        float y = 0;
        
        UILayer layer = UILayer.Create( "MultiLabel" );
        for (int i = 0;i<items.Count;i++)
        {
            ItemInfo info = (ItemInfo)items[i];
			// Image items need ani; with a null delegate they are skipped.
			if(info.src != null && info.src.Length >0)
			{
				if(ani == null)
					continue;
				GameObject obj = ani.Invoke(info);
				
				if(height == 0)
					_height = info.imageSize.y *1.5f;
					
				if(x + info.imageSize.x > width)
				{
					x = 0;
					y -= _height;
				}
				layer.AddChild(obj,new Vector3(x + info.imageSize.x / 2,y,z));
				x+=info.imageSize.x;
			}
            else if (info.bClick)
            {
				
				UILinkButton btn = UILinkButton.CreateTTF(info.strText, info.color, info.fontSize, funcDel, UIWidget.Pivot.Left);
				
                // Attaching info lets the click callback read tag and userData from
                // UIButton.current.Data.
                btn.Btn.Data = info;
				
				if(height == 0)
					_height = btn.Height *1.5f;
				
				if(x + btn.Width > width)
				{
					x = 0;
					y -= _height;
				}
                
                layer.AddChild(btn.gameObject, new Vector3(x + btn.Width / 2, y));
				
                x += btn.Width;
            }
            else
            {
				if(height == 0)
					_height = info.fontSize *1.5f;
				
				// A literal backslash-n in the text becomes a real newline.
				info.strText = info.strText.Replace( "\\n", "\n" );

				string[] strs = info.strText.Split('\n');
				List<string> lstStrs = new List<string>();
				
				// Empty segments are dropped, and every non-empty segment except the last is
				// followed by an empty marker that forces a row break. Both "a\nb" and "a\n\nb"
				// yield ["a", "", "b"], so blank lines collapse.
				for( int j = 0; j < strs.Length; j++ )
				{
					if(strs[j] != string.Empty)
					{
						lstStrs.Add( strs[j] );
						if(j != strs.Length - 1)
							lstStrs.Add(string.Empty);
					}
				}
				for( int j = 0; j < lstStrs.Count; j++ )
				{
					if( lstStrs[j] == null || lstStrs[j].Length == 0 )
					{
						y -= _height;
						x = 0;
						continue;
					}
					
					string str = lstStrs[j];
					while(true)
					{
						// SplitString estimates how much of the remaining width fits. At fontSize
						// 22 and width 460, thirty wide characters overflow at the 21st (462 >
						// 460), giving index 19. The first 20 characters are drawn and the
						// remaining 10 loop again on the next row.
						int subIndex = SplitString( str, info.fontSize, width - x);
						// If even the first character does not fit at the start of a row, the code
						// forces progress by taking one character, or the whole string when it is
						// a single character.
						if( subIndex == -1 && x == 0 )
							subIndex = str.Length > 1 ? 0 : str.Length;
						// If nothing fits mid-row, the code moves to a new row and retries.
						if( subIndex == -1 )
						{
							y -= _height;
							x =0;
							continue;
						}
						int strSize = str.Length;
						string s = str;
						string s2 = str;
						
						if(subIndex != str.Length)
						{
							str = s.Substring( subIndex + 1);
							s2 = s.Remove( subIndex + 1);
						}
						
						UILabel label = UITextPool.GetTextTTF(info.fontSize, s2, info.color,pivot);
						layer.AddChild(label.gameObject,new Vector3(x, y));
						// Advances by the label's real width, which can differ from CharSize's
						// estimate.
						x+=(label.width);
						
						if(subIndex == strSize)
							break;
					}
				}
            }
        }
        
        // Counts the last row as well. Example: two rows with spacing 48 end at y -96, so Size is
        // (width, 96).
        y -= _height;
        layer.Size = new Vector2(width, Mathf.Abs(y));
        return layer;
	}
	
	/// <summary>
	/// Sums the estimated widths and returns the index before the first overflowing character. It
	/// returns Length when everything fits, and -1 when the first character alone overflows.
	/// </summary>
	public static int SplitString( string str, int fontSize, float width )
	{
		int sum = 0;
		int index = str.Length;
		for( int count = 0; count < str.Length; count++ )
		{
			int charSize = CharSize(str[count],fontSize);
			sum+=charSize;
			
			if( sum > width )
			{
				index = count - 1;
				break;
			}
		}
		return index;
	}
    /// <summary>
    /// Character codes above 128 count as the full font size; others count as half, rounded up (22
    /// → 11, 23 → 12).
    /// </summary>
    public static int CharSize(char str,int fontSize)
    {
        int CurrentChar = str;
        if(CurrentChar>128){
            return fontSize;
        }
        else
        {
            return Mathf.CeilToInt(fontSize * 0.5f);
        }
    }

	/// <summary>
	/// Setting XmlResolver to null stops LoadXml from resolving external resources; malformed input
	/// makes LoadXml throw. Labels need all five attributes, and an empty fontsize falls back to
	/// 22. Elements with other names are logged and skipped.
	/// </summary>
	public static ArrayList DecodeXml(string str)
	{
		ArrayList items = new ArrayList();
		
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        Debug.Log(str);
        xmlDoc.LoadXml(str);
        XmlNodeList list = xmlDoc.DocumentElement.ChildNodes;
        
        foreach(XmlNode node in list)
        {
            ItemInfo info = new ItemInfo();
            if(node.Name == "label")
            {
                XmlNode itemNode = node;
                items.Add(info);
                
                string[] vecColor = itemNode.Attributes.GetNamedItem("color").Value.Split(',');
				Debug.Log("strColor[0]:"+vecColor[0]);
				Debug.Log("strColor[1]:"+vecColor[1]);
				Debug.Log("strColor[2]:"+vecColor[2]);
                // Each of the three colour parts must be 0–255, or Convert.ToByte throws; alpha is
                // always 255.
                info.color = new Color32(System.Convert.ToByte(vecColor[0]), System.Convert.ToByte(vecColor[1]), System.Convert.ToByte(vecColor[2]), 255);
                info.userData = itemNode.Attributes.GetNamedItem("userdata").Value;
                info.tag = System.Convert.ToInt32(itemNode.Attributes.GetNamedItem("tag").Value);
                info.bClick = System.Convert.ToBoolean(itemNode.Attributes.GetNamedItem("click").Value);
                string fontsize = itemNode.Attributes.GetNamedItem("fontsize").Value;
                if(fontsize.Length>0)
				{
					info.fontSize = (int)System.Convert.ToInt32(fontsize);
				}
				else
				{
                	info.fontSize = 22;
				}
                info.strText = itemNode.InnerText;
            }
			else if(node.Name == "image")
			{
				XmlNode itemNode = node;
				items.Add(info);
				info.src = itemNode.Attributes.GetNamedItem("src").Value;
				string size = itemNode.Attributes.GetNamedItem("size").Value;
				string[] sizes = size.Split(',');
				
				info.imageSize = new Vector2( System.Convert.ToInt32(sizes[0]), System.Convert.ToInt32(sizes[1]));
				info.userData = itemNode.Attributes.GetNamedItem("userdata").Value;
			}
            else
            {
                Debug.Log("error");
            }
        }
		return items;
	}

	/// <summary>
	/// Returns the length of a one-character string, which is always 1.
	/// </summary>
	public static int GetCharSize(char ch)
	{
		return new string(ch,1).Length;
	}

	/// <summary>
	/// Estimates the row count as the ceiling of length times font size over width: 30 characters
	/// at size 22 in width 460 give 660/460, which is 2.
	/// </summary>
	public static int GetLine(float width,int fontSize,string strValue)
	{
		int line = 0;
		line = Mathf.CeilToInt(strValue.Length*fontSize/width);
		Debug.Log("strValue.Length"+strValue.Length*fontSize + ",width"+width+",num"+line);
		return line;
	}
}
