/*
 * Loads game data tables from text assets under Resources at Awake, hands each parsed list to
 * AttributionInfo, and then calls Settings.LoadData with the achievement count. Each reader splits
 * the asset into lines on '\n' and each line into fields on a space ('|' for achievements). It
 * feeds every field, with its index, to the record's setIndexData, so column order in a file must
 * match the index order the record expects. The Save methods go the other way: they reset one
 * shared StringBuilder, append each record through addObjectToString, and write the text to
 * Assets/Resources/<name>.txt. saveBaseData and the Write overloads format single values, putting
 * a space before each one that is not first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;

public class ReadDataManager : MonoBehaviour {

	/// <summary>
	/// Each constant is both the Resources.Load name used for reading and the base name of the .txt
	/// file written by the matching save method, so renaming one changes both directions.
	/// </summary>
	const string CarAttributionFileName = "CarAttribution";
	const string CarUpgradeAttributionName = "CarUpgradeAttribution";
	const string WeaponAttributionFileName = "WeaponAttribution";
	const string WeaponUpGradeAttributionFileName = "WeaponUpGradeAttribution";
	const string EscapeModelDataFileName = "EscapeModelData";
	const string AICarDataFileName = "AICarData";
	const string AchievementDataFileName = "AchievementData";

	/// <summary>
	/// Shared buffer for every save method; it stays null until initStringBuilder runs, so that
	/// call must come before any Write or saveBaseData.
	/// </summary>
	StringBuilder stringBuilder;
	public bool isReadFromXlsx = false;
	// Use this for initialization
	void Awake () {
		// Once Settings reports loaded, a later Awake skips parsing, so the lists already in
		// AttributionInfo are not replaced.
		if (Settings.isLoaded) {
			return;
		}

		ReadCarAttributionFromTXT(CarAttributionFileName);
		ReadCarUpgradeAttributionFromTXT (CarUpgradeAttributionName);
		readWeaponAttributionFromTXT (WeaponAttributionFileName);
		readWeaponUpGradeAttributionFromTXT (WeaponUpGradeAttributionFileName);
		ReadEscapeModelDataFromTXT (EscapeModelDataFileName);
		ReadAICarDatasFromTXT (AICarDataFileName);
		ReadAchievementDataFromTXT (AchievementDataFileName);

		// Runs after every reader; the count is read from AttributionInfo.achivementData at this
		// point.
		Settings.LoadData (AttributionInfo.achivementData.Count);
	}

	// Use this for initialization
	void Start () {
	}
	void readWeaponAttributionFromTXT (string fileName)
	{
		var txt = ( TextAsset )Resources.Load( fileName );
		
		if( txt == null )
			print( "noFile" );
		
		// Splitting on '\n' alone leaves any '\r' on the last field of a line, and a trailing
		// newline yields a final empty line; e.g. "a b\r\n" gives lines "a b\r" and "", and the
		// first splits into "a" and "b\r".
		var lines = txt.text.Split( '\n' );
		List<WeaponAttribution> list = new List<WeaponAttribution> ();
		for( int i = 0; i < lines.Length ; i++ )
		{
			// A line with no space gives one field; the empty last line gives [""], which
			// setIndexData still receives at index 0 before the record is dropped.
			var fields = lines[i].Split(' ');
			
			WeaponAttribution weaponAttribution = new WeaponAttribution ();
			for( int j = 0; j < fields.Length ; j++ )
			{
				weaponAttribution.setIndexData(j, fields[j]);
			}
			// Single-field lines, such as a blank trailing one, are not added.
			if (fields.Length > 1) {
				list.Add (weaponAttribution);
			}
		}
		AttributionInfo.setWeaponAttributions (list);
	}
	void readWeaponUpGradeAttributionFromTXT (string fileName)
	{
		var txt = ( TextAsset )Resources.Load( fileName );
		
		if( txt == null )
			print( "noFile" );
		
		var lines = txt.text.Split( '\n' );
		List<WeaponUpGradeInfo> list = new List<WeaponUpGradeInfo> ();
		for( int i = 0; i < lines.Length ; i++ )
		{
			var fields = lines[i].Split(' ');
			
			WeaponUpGradeInfo weaponUpGradeInfo = new WeaponUpGradeInfo ();
			for( int j = 0; j < fields.Length ; j++ )
			{
				// Every TXT reader here passes false as a third argument except the weapon and
				// car-upgrade readers, whose setIndexData takes two.
				weaponUpGradeInfo.setIndexData(j, fields[j], false);
			}
			if (fields.Length > 1) {
				list.Add (weaponUpGradeInfo);
			}
		}
		AttributionInfo.setWeaponUpGradeInfos (list);
	}

	void ReadCarAttributionFromTXT (string fileName)
	{
		var txt = ( TextAsset )Resources.Load( fileName );
		
		if( txt == null )
			print( "noFile" );
		
		var lines = txt.text.Split( '\n' );
		List<CarAttribution> list = new List<CarAttribution> ();
		for( int i = 0; i < lines.Length ; i++ )
		{
			var fields = lines[i].Split(' ');
			// Unlike the other readers, a line with fewer than two fields ends the whole read;
			// e.g. lines "a b", "", "c d" load only the first record.
			if (fields.Length < 2) {
				break;
			}
			
			CarAttribution carAttribution = new CarAttribution ();
			for( int j = 0; j < fields.Length ; j++ )
			{
				carAttribution.setIndexData(j, fields[j], false);
			}
			list.Add (carAttribution);
		}
		AttributionInfo.setCarAttribution (list);
	}
	void ReadEscapeModelDataFromTXT (string fileName)
	{
		var txt = ( TextAsset )Resources.Load( fileName );

		if( txt == null )
			print( "noFile" );

		var lines = txt.text.Split( '\n' );
		List<EscapeModelData> list = new List<EscapeModelData> ();
		for( int i = 0; i < lines.Length ; i++ )
		{
			var fields = lines[i].Split(' ');
			
			EscapeModelData escapeModelData = new EscapeModelData ();
			for( int j = 0; j < fields.Length ; j++ )
			{
				escapeModelData.setIndexData(j, fields[j], false);
			}
			if (fields.Length > 1) {
				list.Add (escapeModelData);
			}
		}
		AttributionInfo.setEscapeModelDatas (list);
	}
	void ReadAICarDatasFromTXT (string fileName)
	{
		var txt = ( TextAsset )Resources.Load( fileName );
		
		if( txt == null )
			print( "noFile" );
		
		var lines = txt.text.Split( '\n' );
		List<AICarData> list = new List<AICarData> ();
		for( int i = 0; i < lines.Length ; i++ )
		{
			var fields = lines[i].Split(' ');

			AICarData aiCarData = new AICarData ();
			for( int j = 0; j < fields.Length ; j++ )
			{
				aiCarData.setIndexData(j, fields[j], false);
			}
			if (fields.Length > 1) {
				list.Add (aiCarData);
			}
		}
		AttributionInfo.setAICarDatas (list);
	}
	void ReadAchievementDataFromTXT (string fileName)
	{
		var txt = ( TextAsset )Resources.Load( fileName );
		
		if( txt == null )
			print( "noFile" );
		
		var lines = txt.text.Split( '\n' );
		List<AchievementData> list = new List<AchievementData> ();
		for( int i = 0; i < lines.Length ; i++ )
		{
			// Splitting on '|' lets a single achievement field contain spaces.
			var fields = lines[i].Split('|');
			
			AchievementData data = new AchievementData ();
			for( int j = 0; j < fields.Length ; j++ )
			{
				// When setIndexData returns false, filling stops for this record, but the record
				// is still added if the line had more than one field, keeping the fields set
				// before the stop.
				if (!data.setIndexData(j, fields[j], false)) {
					break;
				}
			}
			if (fields.Length > 1) {
				list.Add (data);
			}
		}
		AttributionInfo.setAchievementData (list);
	}

	/// <summary>
	/// Setting Length to 0 reuses the existing buffer, so each save starts from empty text without
	/// a new allocation.
	/// </summary>
	void initStringBuilder ()
	{
		if (stringBuilder == null) {
			stringBuilder = new StringBuilder();
		}
		else 
		{
			stringBuilder.Length = 0;
		}
	}
	void SaveStringBuilderTo (string file_name)
	{
		// The path is relative to the process working directory, which in the Unity editor is the
		// project folder; File.CreateText overwrites any existing file.
		var path = "Assets//Resources//" + file_name + ".txt";
		
		using (var writer = File.CreateText (path)) {
			// WriteLine adds a newline after the text. The readers meet it as a final single-field
			// line, which most of them skip and which ends ReadCarAttributionFromTXT.
			writer.WriteLine(stringBuilder.ToString ());
		}
	}

	void SaveCarAttributionData (CarAttribution[] carAttribution)
	{
		initStringBuilder ();
		int len = carAttribution.Length;
		for (int i = 0; i< len; i++) {
			addObjectToString(true,true,carAttribution[i]);
		}
		SaveStringBuilderTo(CarAttributionFileName);
	}

	void SaveCarUpdateAttributionData (CarUpgradeAttribution[] carUpgradeAttrs)
	{
		initStringBuilder ();
		int len = carUpgradeAttrs.Length;
		for (int i = 0; i < len; i++) {
			addObjectToString(true,true,carUpgradeAttrs[i]);
		}
		SaveStringBuilderTo(CarUpgradeAttributionName);
	}

	void SaveWeaponAttributionData(WeaponAttribution[] weaponAttributions)
	{
		initStringBuilder ();
		int len = weaponAttributions.Length;
		for (int i = 0; i < len; i++) {
			addObjectToString(true,true,weaponAttributions[i]);
		}
		SaveStringBuilderTo(WeaponAttributionFileName);
	}
	void SaveWeaponUpGradeInfoData (WeaponUpGradeInfo[] weaponUpGradeInfos)
	{
		initStringBuilder ();
		int len = weaponUpGradeInfos.Length;
		for (int i = 0; i< len; i++) {
			addObjectToString(true,true,weaponUpGradeInfos[i]);
		}
		SaveStringBuilderTo(WeaponUpGradeAttributionFileName);
	}

	void saveEscapeModelData(EscapeModelData[] escapeModelData) 
	{
		saveEscapeModelData (escapeModelData, escapeModelData.Length);
	}
	/// <summary>
	/// Writes only the first lenth records; a lenth above the array length throws
	/// IndexOutOfRangeException, and the one-argument overload passes the full length.
	/// </summary>
	void saveEscapeModelData (EscapeModelData[] escapeModelData, int lenth)
	{
		initStringBuilder ();
		int len = lenth;
		for (int i = 0; i < len; i++) {
			addObjectToString(true,true,escapeModelData[i]);
		}
		SaveStringBuilderTo(EscapeModelDataFileName);
	}
	void SaveAICarData (AICarData[] aiCardatas)
	{
		initStringBuilder ();
		int len = aiCardatas.Length;
		for (int i = 0; i < len; i++) {
			addObjectToString(true,true,aiCardatas[i]);
		}
		SaveStringBuilderTo(AICarDataFileName);
	}

	void saveAchievementData (AchievementData[] data)
	{
		initStringBuilder ();
		int len = data.Length;
		for (int i = 0; i < len; i++) {
			// The '|' separator matches the '|' split in ReadAchievementDataFromTXT.
			addObjectToString(true,true,data[i], '|');
		}
		SaveStringBuilderTo(AchievementDataFileName);
	}

	void addObjectToString (bool isFirst, bool isNeedEnd, object obj)
	{
	}
	void addObjectToString (bool isFirst, bool isNeedEnd, object obj, char c)
	{
	}

	public void ReadCarDataFromXlsx (string path)
	{
	}

	void EditModelReadCarDataFromXlsx (string fileName)
	{
		ReadCarDataFromXlsx (fileName);
	}

	void ReadCarUpgradeAttributionFromTXT (string file_name)
	{
		var txt = ( TextAsset )Resources.Load( file_name );
		
		if( txt == null )
			print( "noFile" );
		
		var lines = txt.text.Split( '\n' );
		List<CarUpgradeAttribution> list = new List<CarUpgradeAttribution> ();
		for( int i = 0; i < lines.Length ; i++ )
		{
			var fields = lines[i].Split(' ');
			
			CarUpgradeAttribution updateAribution = new CarUpgradeAttribution ();
			for( int j = 0; j < fields.Length ; j++ )
			{
				updateAribution.setIndexData(j, fields[j]);
			}
			if (fields.Length > 1) {
				list.Add (updateAribution);
			}
		}
		AttributionInfo.setCarUpgradeAttribution (list);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Dispatches on the runtime type of obj; any type not matched here, such as float, goes to
	/// addObjectToString with isNeedEnd false.
	/// </summary>
	void saveBaseData (bool isFirst, object obj)
	{
		if (obj is string) {
			Write(isFirst, (string) obj);
		}
		else if (obj is double) {
			Write(isFirst, (double) obj);
		}
		else if (obj is int) {
			Write(isFirst, (int) obj);
		}
		else if (obj is bool) {
			Write(isFirst, (bool) obj);
		}
		else if (obj is long) {
			Write(isFirst, (long)obj);
		}
		else if (obj is Enum) {
			// Enums are written as numbers, not names: those backed by long, uint or ulong go
			// through ulong, the smaller backings through int. For example, an int-backed value 3
			// is written as "3".
			var type = Enum.GetUnderlyingType (obj.GetType ());
			if (type == typeof(long) || type == typeof(uint) || type == typeof(ulong)) {
				Write(isFirst, Convert.ToUInt64(obj));
			}
			else { //byte, sbyte, short, ushort, int
				Write(isFirst, Convert.ToInt32(obj));
			}
		}
		else if (obj is List<int>) {
			// A list becomes one field of comma-separated items with no spaces; e.g. {1,2,3} after
			// another field appends " 1,2,3", so it stays a single token for Split(' ').
			Write(isFirst, obj as List<int>);
		}
		else if (obj is List<double>) {
			Write(isFirst, obj as List<double>);
		}
		else {
			addObjectToString(isFirst, false, obj);
		}
	}

	/// <summary>
	/// The first field of a line gets no leading space and each later field exactly one, so written
	/// fields keep the same indices the readers' Split(' ') produces.
	/// </summary>
	void Write (bool isFirst, int t)
	{
		if (isFirst) {
			stringBuilder.Append(t);
		}
		else {
			stringBuilder.Append(" " + t);
		}
	}
	void Write (bool isFirst, ulong t)
	{
		if (isFirst) {
			stringBuilder.Append(t);
		}
		else {
			stringBuilder.Append(" " + t);
		}
	}
	void Write (bool isFirst, List<int> list)
	{
		if (!isFirst) {
			stringBuilder.Append(" ");
		}
		int len = list.Count;
		for (int i = 0; i < len; i++) {
			if (i != 0) {
				stringBuilder.Append(',');
			}
			stringBuilder.Append (list [i]);
		}
	}
	void Write (bool isFirst, List<double> list)
	{
		if (!isFirst) {
			stringBuilder.Append(" ");
		}
		int len = list.Count;
		for (int i = 0; i < len; i++) {
			if (i != 0) {
				stringBuilder.Append(',');
			}
			stringBuilder.Append (list [i]);
		}
	}
	void Write (bool isFirst, long t)
	{
		if (isFirst) {
			stringBuilder.Append(t);
		}
		else {
			stringBuilder.Append(" " + t);
		}
	}
	void Write(bool isFirst, bool t)
	{
		if (isFirst) {
			// Append(bool) writes "True" or "False".
			stringBuilder.Append(t);
		}
		else {
			stringBuilder.Append(" " + t);
		}
	}
	void Write(bool isFirst, double t)
	{
		if (isFirst) {
			// Append(double) formats the number using the current culture.
			stringBuilder.Append(t);
		}
		else {
			stringBuilder.Append(" " + t);
		}
	}
	void Write(bool isFirst, string t)
	{
		if (isFirst) {
			stringBuilder.Append(t);
		}
		else {
			stringBuilder.Append(" " + t);
		}
	}
}
