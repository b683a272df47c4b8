/*
 * Formats a number with Indian-style digit grouping: the last three digits, then groups of two.
 */
using UnityEngine;

public class CurrencyFormatter : MonoBehaviour {

	public CurrencyFormatter()
	{	
	}
	
	void Start () 
	{
		
	}


	public static string NumberFormatter(double number)
	{
		string s = number.ToString();
		// Strings longer than 15 characters are returned without grouping.
		if(s.Length > 15 )
		{
			return s;
		}
		else
		{
			string s_reversed = string.Empty;
			int j = 0;
			// The string is built reversed, with a comma after the third digit from the right and
			// then after every two more. Reversing it and trimming a leading comma turns 1234567
			// into "765,43,21,", then ",12,34,567", then "12,34,567".
			for (int i = 0; i < s.Length; i++)
			{
				if(i < 3 )
				{
					s_reversed += s[s.Length - i-1];
					if(i == 2)
					{
						s_reversed += ",";
					}
				}
				else
				{	
					s_reversed += s[s.Length - i-1];
					j += 1;
					if(j % 2 == 0)
					{
						s_reversed += ",";
					}
				}
			}
			string s_grouped = string.Empty; 
			for (int i = 0; i < s_reversed.Length; i++) 
			{
				s_grouped += s_reversed[s_reversed.Length -  i-1];
			}

			if(s_grouped[0] == ',')
			{
				s_grouped = s_grouped.TrimStart(',');
			}
			return s_grouped;
		}
	}
}
