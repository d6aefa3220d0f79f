/*
 * Loads the language_pack resource as a JSON array and broadcasts it in groups of six strings;
 * element 0 holds the group count, and the groups start at index 6.
 */
using UnityEngine;
using System.Collections;

public class language : MonoBehaviour 
{

	private string[] array;
	private string 			json_output;
	private ArrayList		str_array;
	
	
	// Use this for initialization
	void Start () 
	{
		
		object pack = Resources.Load("language_pack");
		
		if(pack!=null)
	    {
			string str = pack.ToString();
			
			ArrayList new_array 		= (ArrayList) MiniJSON.jsonDecode(str);
			
			int tot_strings				= int.Parse(new_array[0].ToString());
			int tot_per_string			= 6;
			
			int off						= tot_per_string;

			BroadcastMessage("init_language_strings",tot_strings*tot_per_string+10);
			
			for(int j=0;j<tot_strings;j++)
			{
				
				// Only slots 0–5 are overwritten, so receivers get nine entries whose last three
				// are placeholders.
				string[] ar = new string[]{"a","b","c","d","e","f","g","h","i"};
				for(int i=0;i<tot_per_string;i++)	
				ar[i] = new_array[off+j*tot_per_string+i].ToString();
				
				BroadcastMessage("add_language_string",ar);
			}
		}
		else
		{
			Debug.Log("missing language_pack !!");
		}
	}
}
