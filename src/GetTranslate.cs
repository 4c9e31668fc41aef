/*
 * Translates text codes through an English TextManager kept in static fields and created on first
 * use.
 */
using UnityEngine;
using System;

[Serializable]
public class GetTranslate
{
	[NonSerialized] public static String currentLanguage;
	[NonSerialized] public static TextManager translate;
	
	public static void SetUP()
	{			
		currentLanguage = "English";		
		translate = new TextManager(currentLanguage);		
	}

	public static string ByCode(string code)
	{
		if(translate == null)
			SetUP();
		string translated = translate.GetText(code);		
		if(!string.IsNullOrEmpty(translated))
		{
			return translated;
		}
		
		// A null or empty result rebuilds the English manager and asks again. If that also fails,
		// the code itself is returned as the text.
		currentLanguage = "English";		
		translate = new TextManager(currentLanguage);
		
		translated = translate.GetText(code);
		if(!string.IsNullOrEmpty(translated))
		{
			return translated;
		}
		return code;
	}

}
