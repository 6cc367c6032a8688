/*
 * Reads mission text by code in three modes. Mode 0 writes the stage script into a label, mode 1
 * passes the mission description to a controller, and mode 2 turns the SearchItems column into
 * item codes for ItemCodeCB. ParseSelect and ParseSelectSingle dispatch identically. Preloading
 * fills rows from GetStringFromBigMouth fields 3, 4 and 5, matching the three string fields that
 * start at column 3.
 */
using System;
using Mono.Data.Sqlite;

using UnityEngine;

public class MissionDescTblRow : dbTblRow
{
	public string StageScript;
	public string MissionDescript;
	public string stagename;
}

public class MissionDescTbl : dbTbl<MissionDescTblRow>
{
	public const string c_tableName = "MissionDescTBL";

	[SerializeField]
	SpriteText	m_missionDescription;
	[SerializeField]
	MissionDescriptionController m_missionDescScript;
	
	/// <summary>
	/// Receives the codes parsed in mode 2, once per row. Unlike the other tables' callbacks, it is
	/// never cleared here, so it stays set across queries.
	/// </summary>
	public delegate void ItemCodeList( int[] list );
	public ItemCodeList		ItemCodeCB;

	public override string TableName { get { return c_tableName; } }
	public override string IDField { get { return "code"; } }
	public override int StringFieldStartInCSV { get { return 3; } }
	public override int StringFieldCount { get { return 3; } }

	public override void ParseSelect( SqliteDataReader reader, int nType)
	{
		switch ( nType )
		{
        case 0:		// 설명문 읽어들임
			this.ReadType0(reader); 
			break;
		case 1:		// 미션 설명문 불러들임 : 이게 레거시에서 temp data 에 임시 저장하던 것
			this.ReadType1(reader); 
			break;
		case 2:		// 미션 설명문에 들어있는 아이템 코드 목록을 불러들임
			this.ReadType2(reader); 
			break;
		default:
			// An unknown mode is only logged; no label is written and no callback is called.
			DebugUtil.Error("MissionDescTbl: undefined type = "+nType);
			break;
		}
	}

	/// <summary>
	/// Empties the label that mode 0 fills.
	/// </summary>
	public void ResetDescription() {
		m_missionDescription.Text = string.Empty;
	}

	public override void ParseSelectSingle( SqliteDataReader reader, int nType )
	{
		switch ( nType )
		{
		case 0:		// 설명문 읽어들임
			this.ReadType0(reader); 
			break;
		case 1:		// 미션 설명문 불러들임 : 이게 레거시에서 temp data 에 임시 저장하던 것
			this.ReadType1(reader); 
			break;
		case 2:		// 미션 설명문에 들어있는 아이템 코드 목록을 불러들임
			this.ReadType2(reader); 
			break;
		default:
			DebugUtil.Error("MissionDescTbl: undefined type = "+nType);
			break;
		}
	}

	/// <summary>
	/// Literal backslash-n pairs become CR LF line breaks, so a stored "A\nB" shows as two lines.
	/// When several rows match, the last one decides the label.
	/// </summary>
	void ReadType0(SqliteDataReader reader)
	{
		while( reader.Read() )
		{
			string stageScript;
			if(usingBigMouth)
			{
				// Column 0 holds the code, used as the key for string field 3.
				var stringIndex = reader.GetInt32(0);
				stageScript = this.GetStringFromBigMouth(stringIndex, 3);
			}
			else
				stageScript = (string)reader["Stage_Script"];

			m_missionDescription.Text = stageScript.Replace( "\\n", "\r\n" );
		}
	}

	void ReadType1(SqliteDataReader reader) 
	{
		while( reader.Read() )
		{
			string desc;
			if(usingBigMouth)
			{
				var stringIndex = reader.GetInt32(0);
				desc = this.GetStringFromBigMouth(stringIndex, 4);
			}
			else
				desc = (string)reader["Mission_DescScript"];
			
			m_missionDescScript.SetString( desc );
		}
	}

	/// <summary>
	/// SearchItems is read from the reader in both text modes. Codes are split on single spaces, so
	/// "101 205" yields [101, 205]. int.Parse throws on any empty or non-numeric piece, such as one
	/// left by a doubled or trailing space.
	/// </summary>
	void ReadType2(SqliteDataReader reader) 
	{
		while( reader.Read() )
		{
			string sItemCodeList = (string)reader["SearchItems"];
			string[] arrTmp = sItemCodeList.Split(' ');
			int nSize = arrTmp.Length;
			int[] arrItemList = new int[nSize];
			for( int i = 0; i < nSize; ++i )
				arrItemList[i] = int.Parse(arrTmp[i]);

			ItemCodeCB( arrItemList );
		}
	}

	public override void ParseSelectRows( SqliteDataReader reader )
	{
		while( reader.Read() )
		{
			var r = new MissionDescTblRow();
			// Unboxed as long first, because the reader returns code as a 64-bit integer.
			r.key = (int)(long)reader["code"];
			r.StageScript = (string)reader["Stage_Script"];
			r.MissionDescript = ( string )reader["Mission_DescScript"];
			r.stagename = ( string )reader["stagename"];

			this.AddPreloadedRow(r);
		}
	}

	protected override MissionDescTblRow GetBigMouthTextForPreload(int key)
	{
		return new MissionDescTblRow()
		{
			key = key,
			StageScript = this.GetStringFromBigMouth(key, 3),
			MissionDescript = this.GetStringFromBigMouth(key, 4),
			stagename = this.GetStringFromBigMouth(key, 5),
		};
	}
}
