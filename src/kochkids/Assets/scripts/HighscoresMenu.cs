/*
 * Holds an online highscore table. loadContent creates the instance returned by Get, setActive
 * clears its data, and ProcessResponse refills it from a web reply. The first line of the reply
 * carries a check value, the player's rank and the player count. Up to ten further lines each give
 * rank, score and night, and whatever text remains becomes the name. asciiOnly is also used by
 * GameOverMode to clean its reply.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Highscore = System.Collections.Generic.KeyValuePair<string, int>;
using HighscoreExtended = System.Collections.Generic.KeyValuePair<System.Collections.Generic.KeyValuePair<string, int>, int>;
using System.Collections.Generic;
class HighscoresMenu
{
	private static HighscoresMenu instance;

	struct HighscoreEntry
	{
		public int rank;
		public string Name;
		public int score;
		public int night;
	}
	
	
	List<HighscoreEntry> highscoreEntries = new List<HighscoreEntry>();
	
	private bool showLocal;
	
	
	WebRequest wreq;
	public bool ShowLocal
	{
		get
		{
			return showLocal;
		}
		set
		{
			showLocal = value;
		}
	}
	private int playerRank;
	private int playersCount;
	private float timeWaitingForResponse;

	public static HighscoresMenu Get
	{
		get
		{
			return instance;
		}
	}
	
	public HighscoresMenu()
	{
		 
	}
	
	/// <summary>
	/// Replaces any earlier instance. Get returns null until this has been called.
	/// </summary>
	public static void loadContent()
	{
		instance = new HighscoresMenu();
	}
	
	

	/// <summary>
	/// Keeps only characters with codes below 127, so "5é 3" becomes "5 3". A null string throws
	/// when its Length is read.
	/// </summary>
	public static string asciiOnly(string str)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder(str.Length);
		for (int i = 0; i < str.Length; i++)
			if (str[i] < 127)
				sb.Append(str[i]);
		return sb.ToString();
	}
	
	
	void ProcessResponse(IAsyncResult asyncResult)
	{
        try
        {
            WebResponse webResponse = wreq.EndGetResponse(asyncResult);
            using (Stream receiveStream = webResponse.GetResponseStream())
            using (StreamReader readStream = new StreamReader(receiveStream))
            {

                // The header sets rank and count only when its first integer equals 7327.
                string buff = asciiOnly(readStream.ReadLine());
                int key = 7327;
                if (CommonTools.readInt(ref buff) == key)
                {
                    playerRank = CommonTools.readInt(ref buff);
                    playersCount = CommonTools.readInt(ref buff);
                }
                // The old entries are cleared first, so each reply replaces the list. If the reply
                // has fewer than ten lines, ReadLine returns null and asciiOnly throws. The inner
                // catch ends the loop and keeps the entries read so far.
                highscoreEntries.Clear();
                try
                {
                    for (int i = 0; i < 10; i++)
                    {
                        buff = asciiOnly(readStream.ReadLine());
                        HighscoreEntry entry = new HighscoreEntry();
                        entry.rank = CommonTools.readInt(ref buff);
                        entry.score = CommonTools.readInt(ref buff);
                        entry.night = CommonTools.readInt(ref buff);
                        entry.Name = buff;
                        highscoreEntries.Add(entry);
                    }
                }
                catch (Exception)
                {
                }

                receiveStream.Close();
                readStream.Close();
            }
        }
        catch (Exception)
        {
        }
    }

	/// <summary>
	/// Marks rank and count as unknown with -1 and empties the list, so no stale results show
	/// before a new reply is parsed.
	/// </summary>
	public void setActive()
	{
		playersCount = playerRank = -1;
		highscoreEntries.Clear();

	}


}
