using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;

/// <summary>
/// Parses INI-like text. Each section maps to the first and last index, in allLines, of its body
/// lines.
/// </summary>
public class Init
{
	private string[] allLines;
	private Dictionary<string, int[]> sectionDictionary;

	// 전달 받은 문서를 읽어서 section을 구별하고 문서의 라인수를 딕셔너리에 기록하는 메서드
	public Init (string text)
	{
		// 텍스트 파일을 읽어와, \r을 준 부분에서 커트. 문장 리턴.
		allLines = text.Split (new string[] {"\r\n"}, System.StringSplitOptions.None);

		// 인식 하기 어려운 불필요 부호, 공백 등을 지운 txt입니다.
		allLines = allLines.Select (line => line.Trim())
							.Where (line => !line.StartsWith ("//"))
							.Select (line => line.Replace ("　", ""))
							.Select (line => line.Split (new string[] {"//"}, System.StringSplitOptions.None)[0])
							.Where (line => (!string.IsNullOrWhiteSpace (line) || !string.IsNullOrEmpty (line)))
							.ToArray ();

		sectionDictionary = new Dictionary<string, int[]> ();

		// 고유 번호 설정.
		// [aaa]에서 aaa에 해당하는 부분(substring) Section name에 저장.
		var sectionName = allLines[0].Substring (1, allLines[0].Length - 2);
		sectionDictionary.Add (sectionName, new int[] { 1, -1 });

		var preSectionName = sectionName; // 이전 문서의 마지막줄 구하기 위한 저장.
		var sectionRegex   = "^\\[([^\\]]+)\\]";

		// 라 인 분리 기능
		for (var i = 1; i < allLines.Length; ++i)
		{
			var m = Regex.Match (allLines[i], sectionRegex); // 정규식으로 []만 분리하는 매칭 처리.
			
			// "[]"인 경우에만.
			if (m != Match.Empty)
			{
				// The previous section ends on the line before this header. A repeated section
				// name throws in Add below.
				sectionDictionary[preSectionName][1] = i - 1;
				var currentSectionName = m.Groups[1].Value;
				sectionDictionary.Add (currentSectionName, new int[] { i + 1, -1 });
				preSectionName = currentSectionName;
			}
		}
		sectionDictionary[preSectionName][1] = allLines.Length - 1;
	}


	// Int형 데이터값을 요구할 때, 목적하는 데이터값 리턴
	public int GetInt (string section, string key)
	{
		if (!sectionDictionary.ContainsKey(section))
			return 0;

		var startLine = sectionDictionary[section][0];
		var endLine   = sectionDictionary[section][1];
		var data      = "";
		// The first line in the section matching "key = value" wins; spaces around = are allowed.
		var regex     = "^" + key + " *= *([^\r\n]+)";

		for (var i = startLine; i <= endLine; ++i)
		{
			var m = Regex.Match(allLines[i], regex);
			if (m != Match.Empty)
			{
				data = m.Groups[1].Value;
				data = data.Trim();
				break;
			}
		}
		// A missing section, a missing key or a non-integer value all read as 0.
		if(data == "")
		{
			return 0;
		}
		int tmp;
		if (int.TryParse(data, out tmp))
		{
			return tmp;
		}
		return 0;
	}

	// string 형태의 데이터를 요구할 때 그 데이터를, 
	public string GetString (string section, string key)
	{
		if (!sectionDictionary.ContainsKey(section))
			return "";

		var startLine = sectionDictionary[section][0];
		var endLine   = sectionDictionary[section][1];
		var regex     = "^" + key + " *= *([^\r\n]+)"; // 정규표현식으로 태그를 만든다. ex: abcd = 1234

		for(var i = startLine; i <= endLine; ++i)
		{
			var m = Regex.Match(allLines[i], regex); // 만들어진 stmt을 운용해서 데이터를 찾아낸다.
			if (m != Match.Empty) // 색인을 찾았으면, 나온 m이 잡은 우항의 문장을 트림처리 한다.
			{
				return m.Groups[1].Value.Trim();
			}
		}
		// Returns an empty string when the section or key is not found.
		return "";
	}
}
