/*
 * Parses a compact text description of each tile kind into flag-position definitions and per-edge
 * types, then answers lookups by tile id. The constructor does all the parsing at once. Each
 * tileDefs entry is split on '|' into parts, and each part becomes a FlagPosDef. Its type comes
 * from the letter before ':', its ports from the edge or half-edge names, and its cities from the
 * numbers after '>'. City and road parts also mark their edges in edgeTypes. GetTileEdgeList
 * compares those edge types between two tiles.
 */
using System.Collections.Generic;

/// <summary>
/// 图块种类：每种图块的边、旗帜位置与数量
/// 边的顺序：0 左(x-1)，1 下(y-1)，2 右(x+1)，3 上(y+1)；半边按逆时针编号：
/// 0 左上 1 左下 2 下左 3 下右 4 右下 5 右上 6 上右 7 上左
/// </summary>
public class CCS_TileInfoMgr
{
	/// <summary>
	/// Edge type values kept in edgeTypes; because a fresh int[4] starts at 0, every edge that no
	/// city or road part names stays EdgeField.
	/// </summary>
	public const int EdgeField = 0;
	public const int EdgeRoad = 1;
	public const int EdgeCity = 2;

	/// <summary>
	/// 一个旗帜位置的定义：类型、占用的边（城堡/道路）或半边（土地）、盾徽、相邻的城堡
	/// </summary>
	public class FlagPosDef
	{
		/// <summary>
		/// type holds a FlagPosType value cast to int.
		/// </summary>
		public int type;
		/// <summary>
		/// ports holds edge numbers 0..3 for city and road parts, or half-edge numbers 0..7 for
		/// grass parts; cities holds the '&gt;' numbers. Both are empty arrays when a part has no
		/// ':' body.
		/// </summary>
		public int[] ports;
		public bool pennant;
		public int[] cities;
	}

	// 每种图块的数量（3号为起始图块，不含放在地图中央的那一块）
	public int[] tileCountArray = { 2, 4, 1, 3, 5, 2, 1, 3, 2, 3, 3, 3, 2, 3, 2, 3, 1, 3, 2, 1, 8, 9, 4, 1 };

	// M 神殿，C 城堡，R 道路，F 土地；* 盾徽；> 后为相邻城堡的序号
	private static readonly string[] tileDefs = {
		"M|R:S|F:Nw,Ne,En,Es,Se,Sw,Ws,Wn",
		"M|F:Nw,Ne,En,Es,Se,Sw,Ws,Wn",
		"C:N,E,S,W*",
		"C:N|R:E,W|F:En,Wn>0|F:Es,Se,Sw,Ws",
		"C:N|F:En,Es,Se,Sw,Ws,Wn>0",
		"C:E,W*|F:Ne,Nw>0|F:Se,Sw>0",
		"C:N,S|F:En,Es>0|F:Wn,Ws>0",
		"C:E|C:W|F:Ne,Nw,Se,Sw>0,1",
		"C:N|C:E|F:Se,Sw,Ws,Wn>0,1",
		"C:N|R:E,S|F:Es,Se|F:En,Sw,Ws,Wn>0",
		"C:N|R:W,S|F:Ws,Sw|F:Wn,Se,Es,En>0",
		"C:N|R:E|R:S|R:W|F:En,Wn>0|F:Ws,Sw|F:Se,Es",
		"C:N,W*|F:En,Es,Se,Sw>0",
		"C:N,W|F:En,Es,Se,Sw>0",
		"C:N,W*|R:E,S|F:Es,Se|F:En,Sw>0",
		"C:N,W|R:E,S|F:Es,Se|F:En,Sw>0",
		"C:N,E,W*|F:Se,Sw>0",
		"C:N,E,W|F:Se,Sw>0",
		"C:N,E,W*|R:S|F:Sw>0|F:Se>0",
		"C:N,E,W|R:S|F:Sw>0|F:Se>0",
		"R:N,S|F:Nw,Wn,Ws,Sw|F:Ne,En,Es,Se",
		"R:W,S|F:Ws,Sw|F:Wn,Se,Es,En,Ne,Nw",
		"R:W|R:S|R:E|F:Wn,Nw,Ne,En|F:Ws,Sw|F:Se,Es",
		"R:W|R:S|R:E|R:N|F:Wn,Nw|F:Ne,En|F:Es,Se|F:Sw,Ws",
	};

	/// <summary>
	/// The index in portNames is the edge number, so "W" is 0 and "N" is 3; halfNames gives the
	/// counterclockwise half-edge number, from "Wn" 0 to "Nw" 7.
	/// </summary>
	private static readonly string[] portNames = { "W", "S", "E", "N" };
	private static readonly string[] halfNames = { "Wn", "Ws", "Sw", "Se", "Es", "En", "Ne", "Nw" };

	/// <summary>
	/// Both arrays are indexed by tile id in step with tileDefs and are filled once in the
	/// constructor.
	/// </summary>
	private List<FlagPosDef>[] flagPosDefs;
	private int[][] edgeTypes;

	public CCS_TileInfoMgr()
	{
		flagPosDefs = new List<FlagPosDef>[tileDefs.Length];
		edgeTypes = new int[tileDefs.Length][];
		for (int id = 0; id < tileDefs.Length; id++)
		{
			List<FlagPosDef> list = new List<FlagPosDef>();
			int[] edges = new int[4];
			// Example, tile 3 "C:N|R:E,W|F:En,Wn>0|F:Es,Se,Sw,Ws": N is 3 and E, W are 2, 0, so
			// edges becomes [Road, Field, Road, City] = [1, 0, 1, 2], and there are four
			// definitions.
			foreach (string part in tileDefs[id].Split('|'))
			{
				FlagPosDef def = new FlagPosDef();
				string[] kv = part.Split(':');
				// Any letter other than M, F or R is read as City.
				def.type = kv[0] == "M" ? (int)FlagPosType.Temple : kv[0] == "F" ? (int)FlagPosType.Grass : kv[0] == "R" ? (int)FlagPosType.Road : (int)FlagPosType.City;
				def.ports = new int[0];
				def.cities = new int[0];
				if (kv.Length > 1)
				{
					string body = kv[1];
					// The '>' suffix is cut off first, so the '*' check and the name split see
					// only the names; "En,Wn>0" gives cities [0] and names En, Wn.
					int gt = body.IndexOf('>');
					if (gt >= 0)
					{
						def.cities = System.Array.ConvertAll(body.Substring(gt + 1).Split(','), int.Parse);
						body = body.Substring(0, gt);
					}
					def.pennant = body.EndsWith("*");
					string[] names = body.TrimEnd('*').Split(',');
					// Grass names are half-edges and all others are full edges, so each kind
					// resolves its names in a different table.
					string[] table = def.type == (int)FlagPosType.Grass ? halfNames : portNames;
					def.ports = System.Array.ConvertAll(names, n => System.Array.IndexOf(table, n));
					// Only city and road parts set edge types; temple and grass parts leave edges
					// as they are.
					if (def.type != (int)FlagPosType.Grass)
					{
						foreach (int e in def.ports)
						{
							edges[e] = def.type == (int)FlagPosType.City ? EdgeCity : EdgeRoad;
						}
					}
				}
				list.Add(def);
			}
			flagPosDefs[id] = list;
			edgeTypes[id] = edges;
		}
	}

	/// <summary>
	/// Returns the list built in the constructor itself, not a copy, so every later lookup sees any
	/// change made by a caller.
	/// </summary>
	public List<FlagPosDef> GetFlagPosDefs(int tileID)
	{
		return flagPosDefs[tileID];
	}

	/// <summary>
	/// 图块原始方向上第 edge 条边的类型
	/// </summary>
	public int GetEdgeType(int tileID, int edge)
	{
		return edgeTypes[tileID][edge];
	}

	/// <summary>
	/// 将 curTileID 中与 tileID 的第 edge 条边类型相同的边（原始方向）加入列表
	/// </summary>
	public void GetTileEdgeList(int tileID, int edge, int curTileID, ref List<int> tileEdgeList)
	{
		// Matches by edge type only and appends without clearing; e.g. tile 3 edge 0 is Road, and
		// tile 20 "R:N,S" has edges [0, 1, 0, 1], so 1 and 3 are added.
		int type = GetEdgeType(tileID, edge);
		for (int k = 0; k < 4; k++)
		{
			if (GetEdgeType(curTileID, k) == type)
			{
				tileEdgeList.Add(k);
			}
		}
	}
}
