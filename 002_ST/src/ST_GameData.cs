// ゲームデータ管理システム

using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Security.Cryptography;

using ST;

/// <summary>
/// A singleton store for saved values. Registered ISaveLoad objects read and write typed values
/// through the Set and Get methods into one dictionary, with keys prefixed by their registration
/// key. The dictionary is serialized to JSON, encrypted with Rijndael, and written to the main
/// file, a SHA-256 sidecar file, and one of several rotating backups.
/// </summary>
public class ST_GameData : ST_Singleton<ST_GameData> {
	const string	AES_KEY				= "";
	const string	AES_IV				= "";
	/// <summary>
	/// Files are first written under temporaryCachePath with this suffix and then moved over their
	/// target.
	/// </summary>
	const string  	TEMPORARY_EXTENSION	= ".tmp";
	/// <summary>
	/// Every data file has a companion file with this suffix that holds the SHA-256 of the data
	/// file's bytes.
	/// </summary>
	const string  	HASH_EXTENSION		= ".check";
	/// <summary>
	/// Backup slots are named with GetBackupName, for example "_back000" and "_back001".
	/// </summary>
	const int	  	BACKUP_MAX			= 2;
	/// <summary>
	/// The age in seconds the oldest backup must exceed before SaveToFile overwrites it.
	/// </summary>
	const double  	BACKUP_SPAN_MIN		= 60.0;

	static	RijndaelManaged  sRijndael = null;

	class RegistData {
		public	string			Key;
		public	ISaveLoad		SaveLoad;
	}

	List<RegistData>				mSaveLoads;		// 利用者はIDで管理する
	/// <summary>
	/// Load, Save and Reset set this around each callback, so the single-key Set and Get overloads
	/// address that registration's keys. Outside a callback it is empty.
	/// </summary>
	string							mCurrentPrefix;
	int								mMajorVersion;
	int								mMinorVersion;
	/// <summary>
	/// A flat map from combined keys such as "Player_hp" to their values. A successful file load
	/// replaces the whole map.
	/// </summary>
	Dictionary<string,object>		mValues;


	// ----------------------------------------------------------------

	public	int		GetMajorVersion()	{ return mMajorVersion; }
	public	int		GetMinorVersion()	{ return mMinorVersion; }

	// ----------------------------------------------------------------
	// ロード・セーブ共通

	public	void	Register( string iKey, ISaveLoad iSaveLoad )
	{
		RegistData	aData = Find( iKey );

		if( aData != null ) {
			// ST.Debug.LogError has an empty body, so a duplicate registration is dropped silently
			// and the existing one is kept.
			ST.Debug.LogError( "Register():Key[{0}] is already exists.", iKey );
			return;
		}

		aData			= new RegistData();
		aData.Key		= iKey;
		aData.SaveLoad	= iSaveLoad;

		mSaveLoads.Add( aData );
	}
	public	void	Unregister( string iKey )
	{
		RegistData	aData = Find( iKey );

		if( aData == null ) {
			ST.Debug.LogError( "Unregister():Key[{0}] is not found.", iKey );
			return;
		}

		mSaveLoads.Remove( aData );
	}

	// ----------------------------------------------------------------
	// ロードのみ

	public	void	Load()							{ Load( ( string[] )null ); }
	/// <summary>
	/// A null array loads every registration, otherwise only the matching keys. The files are read
	/// before filtering, so mValues is refreshed even for registrations that are skipped; if no
	/// file loads, the current values stay.
	/// </summary>
	public	void	Load( params string[] iKeys )
	{
		// まずは保存先から値を取得する
		LoadFromFiles();

		// ロード対象フィルタリング
		HashSet<string>	aKeys = ( iKeys != null ) ? new HashSet<string>( iKeys ) : null;

		// 登録破棄チェック
		mSaveLoads.RemoveAll( ( RegistData iData ) => { return ( iData.SaveLoad == null ); } );

		// 各内容に応じてロード処理を行う
		foreach( RegistData aData in mSaveLoads ) {
			// キーが指定されていたらそのキーを持つデバイスだけロードする
			if( aKeys != null && aKeys.Contains( aData.Key ) == false ) {
				continue;
			}

			// Example: under the key "Player", a callback that calls SetInt("hp", 3) stores the
			// value as "Player_hp".
			mCurrentPrefix = aData.Key;
			aData.SaveLoad.Load( this );
			mCurrentPrefix = string.Empty;
		}
	}

	// ----------------------------------------------------------------
	// セーブのみ

	public	void	Save()							{ Save( ( string[] )null ); }
	/// <summary>
	/// The selected callbacks write into mValues first. The whole dictionary, including values of
	/// registrations that were not selected, is then written in a single file save.
	/// </summary>
	public	void	Save( params string[] iKeys )
	{
		// セーブ対象フィルタリング
		HashSet<string>	aKeys = ( iKeys != null ) ? new HashSet<string>( iKeys ) : null;

		// 登録破棄チェック
		mSaveLoads.RemoveAll( ( RegistData iData ) => { return ( iData.SaveLoad == null ); } );

		// 各内容に応じてセーブ処理を行う
		foreach( RegistData aData in mSaveLoads ) {
			// キーが指定されていたらそのキーを持つデバイスだけセーブする
			if( aKeys != null && aKeys.Contains( aData.Key ) == false ) {
				continue;
			}

			mCurrentPrefix = aData.Key;
			aData.SaveLoad.Save( this );
			mCurrentPrefix = string.Empty;
		}

		// 値を保存する
		SaveToFile();
	}

	// ----------------------------------------------------------------
	// リセット

	public	void	Reset()
	{
		// 登録破棄チェック
		mSaveLoads.RemoveAll( ( RegistData iData ) => { return ( iData.SaveLoad == null ); } );

		// 各内容に応じてリセット開始処理を行う
		foreach( RegistData aData in mSaveLoads ) {
			// The order is: ResetBegin for all, delete the files, clear the values, and Load,
			// which finds no file so every registration reads its defaults. Then ResetEnd runs,
			// and Save writes fresh files.
			mCurrentPrefix = aData.Key;
			aData.SaveLoad.ResetBegin( this );
			mCurrentPrefix = string.Empty;
		}

		// 保存ファイル削除
		DeleteFiles();

		// 値をリセットする
		mValues.Clear();

		// 各内容に応じてリセット完了処理を行う
		Load();
		foreach( RegistData aData in mSaveLoads ) {
			mCurrentPrefix = aData.Key;
			aData.SaveLoad.ResetEnd( this );
			mCurrentPrefix = string.Empty;
		}
		Save();
	}

	// ----------------------------------------------------------------

	public	void	SetLong( string iKey, long iValue )
	{
		// The long is split into its high and low 32 bits, stored as two ints under iKey_h and
		// iKey_l. For example, 0x100000002 gives h = 1 and l = 2, and -1 gives -1 in both.
		SetInt( iKey, "h", ( int )( ( iValue >> 32 ) & 0xFFFFFFFF ) );
		SetInt( iKey, "l", ( int )( ( iValue >>  0 ) & 0xFFFFFFFF ) );
	}
	public	long	GetLong( string iKey, long iDefault )
	{
		// Casting to uint before widening stops a negative low half from sign-extending over the
		// high half. For example, h = 0 and l = -1 give 4294967295, not -1.
		uint	aH = ( uint )GetInt( iKey, "h", ( int )( ( iDefault >> 32 ) & 0xFFFFFFFF ) );
		uint	aL = ( uint )GetInt( iKey, "l", ( int )( ( iDefault >>  0 ) & 0xFFFFFFFF ) );

		return ( ( long )aH << 32 ) | ( long )aL;
	}

	// ----------------------------------------------------------------

	private void	Set( string iKey, object iValue )
	{
		// Works as an upsert: an existing key is overwritten and a new key is added.
		if( mValues.ContainsKey( iKey ) ) {
			mValues[ iKey ] = iValue;
		} else {
			mValues.Add( iKey, iValue );
		}
	}

	/// <summary>
	/// These overloads prepend mCurrentPrefix. Outside a callback that prefix is empty, so "name"
	/// becomes "_name".
	/// </summary>
	public	void	SetInt(    string iKey, int    iValue )		{ Set( Combine( mCurrentPrefix, iKey ), iValue ); }
	public	void	SetFloat(  string iKey, float  iValue )		{ Set( Combine( mCurrentPrefix, iKey ), iValue ); }
	public	void	SetString( string iKey, string iValue )		{ Set( Combine( mCurrentPrefix, iKey ), iValue ); }

	/// <summary>
	/// Bools are stored as the int 1 or 0.
	/// </summary>
	public	void	SetBool( string iKey, bool iValue )			{ SetInt( iKey, iValue ? 1 : 0 ); }

	/// <summary>
	/// The two-key overloads join iPrefix and iKey and still receive mCurrentPrefix. Inside the
	/// callback for "Player", SetInt("a", "b", 1) stores the value as "Player_a_b".
	/// </summary>
	public	void	SetInt(    string iPrefix, string iKey, int    iValue )		{ SetInt(    Combine( iPrefix, iKey ), iValue ); }
	public	void	SetLong(   string iPrefix, string iKey, long   iValue )		{ SetLong(   Combine( iPrefix, iKey ), iValue ); }
	public	void	SetFloat(  string iPrefix, string iKey, float  iValue )		{ SetFloat(  Combine( iPrefix, iKey ), iValue ); }
	public	void	SetString( string iPrefix, string iKey, string iValue )		{ SetString( Combine( iPrefix, iKey ), iValue ); }

	public	void	SetBool( string iPrefix, string iKey, bool iValue )			{ SetBool( Combine( iPrefix, iKey ), iValue ); }

	public	void	SetEnum<T_ENUM>( string iKey, T_ENUM iValue ) where T_ENUM : struct, IConvertible, IFormattable, IComparable
	{
		// The enum is stored as the string EnumConvert returns, so it goes through the string key
		// space.
		SetString( iKey, EnumConvert<T_ENUM>.Convert( iValue ) );
	}
	public	void	SetEnum<T_ENUM>( string iPrefix, string iKey, T_ENUM iValue ) where T_ENUM : struct, IConvertible, IFormattable, IComparable
	{
		SetEnum<T_ENUM>( Combine( iPrefix, iKey ), iValue );
	}

	// ----------------------------------------------------------------

	private	object	Get( string iKey, object iDefault )
	{
		if( mValues.ContainsKey( iKey ) ) {
			return mValues[ iKey ];
		}

		return iDefault;
	}

	/// <summary>
	/// Convert lets a stored value of another numeric type, such as one rebuilt from JSON, still be
	/// read as the requested type. A stored value that cannot be converted throws.
	/// </summary>
	public	int		GetInt(    string iKey, int    iDefault = 0 )		{ return Convert.ToInt32(  Get( Combine( mCurrentPrefix, iKey ), iDefault ) ); }
	public	float	GetFloat(  string iKey, float  iDefault )		{ return Convert.ToSingle( Get( Combine( mCurrentPrefix, iKey ), iDefault ) ); }
	public	string	GetString( string iKey, string iDefault )		{ return Convert.ToString( Get( Combine( mCurrentPrefix, iKey ), iDefault ) ); }

	/// <summary>
	/// Any nonzero stored int reads as true.
	/// </summary>
	public	bool	GetBool( string iKey, bool iDefault )			{ return ( GetInt( iKey, iDefault ? 1 : 0 ) != 0 ); }

	public	int		GetInt(    string iPrefix, string iKey, int    iDefault )		{ return GetInt(    Combine( iPrefix, iKey ), iDefault ); }
	public	long	GetLong(   string iPrefix, string iKey, long   iDefault )		{ return GetLong(   Combine( iPrefix, iKey ), iDefault ); }
	public	float	GetFloat(  string iPrefix, string iKey, float  iDefault )		{ return GetFloat(  Combine( iPrefix, iKey ), iDefault ); }
	public	string	GetString( string iPrefix, string iKey, string iDefault )		{ return GetString( Combine( iPrefix, iKey ), iDefault ); }

	public	bool	GetBool( string iPrefix, string iKey, bool iDefault )			{ return GetBool( Combine( iPrefix, iKey ), iDefault ); }

	public	T_ENUM	GetEnum<T_ENUM>( string iKey, T_ENUM iDefault ) where T_ENUM : struct, IConvertible, IFormattable, IComparable
	{
		// A missing key gives the default's name, which then goes through the same EnumConvert
		// conversion.
		return EnumConvert<T_ENUM>.Convert( GetString( iKey, iDefault.ToString() ) );
	}
	public	T_ENUM	GetEnum<T_ENUM>( string iPrefix, string iKey, T_ENUM iDefault ) where T_ENUM : struct, IConvertible, IFormattable, IComparable
	{
		return GetEnum<T_ENUM>( Combine( iPrefix, iKey ), iDefault );
	}

	// ----------------------------------------------------------------
	// 初期化処理
	// ----------------------------------------------------------------

	protected override void		Initialize()
	{
		// The version numbers come from ST_Settings, which must be available when this singleton
		// initializes.
		ST_Settings	aSettings = ST_Settings.GetInstance();

		mSaveLoads		= new List<RegistData>();
		mCurrentPrefix	= string.Empty;
		mMajorVersion	= aSettings.MajorVersion;
		mMinorVersion	= aSettings.MinorVersion;
		mValues			= new Dictionary<string, object>();

		// One shared cipher object is used with zero padding, CBC mode, a 256-bit key and a
		// 256-bit block. The 256-bit block is a Rijndael setting that standard AES, fixed at 128
		// bits, does not have.
		sRijndael = new RijndaelManaged();
		sRijndael.Padding   = PaddingMode.Zeros;
		sRijndael.Mode      = CipherMode.CBC;
		sRijndael.KeySize   = 256;
		sRijndael.BlockSize = 256;
	}

	// ----------------------------------------------------------------

	private	RegistData	Find( string iKey )
	{
		foreach( RegistData aData in mSaveLoads ) {
			// A linear search with ordinal string equality. Keys are unique because Register
			// rejects duplicates.
			if( aData.Key == iKey ) {
				return aData;
			}
		}

		return null;
	}
	private	string	Combine( string iPrefix, string iKey )
	{
		// Example: Combine("Player", "hp") gives "Player_hp".
		return iPrefix + "_" + iKey;
	}

	// ----------------------------------------------------------------

	private	void	LoadFromFiles()
	{
		string	aFileName = ST_Settings.GetInstance().SaveFileName;

		// メインファイルから読み込みを試行
		if( LoadFromFile( aFileName ) == false ) {
			// バックアップファイルを最終更新時間降順にして先頭を採用する
			string[]			aBackupNames = new string[ BACKUP_MAX ];
			// Backups are ordered youngest first by age in seconds, using an insertion sort over
			// two parallel arrays. For example, with back000 aged 500 and back001 aged 30, back001
			// is shifted to the front.
			double[]			aBackupSpans = new double[ BACKUP_MAX ];

			for( int i = 0; i < BACKUP_MAX; i++ ) {
				string	aBackupName = GetBackupName( aFileName, i );

				double	aSpan = GetAge( GetSavePath( aBackupName ) ).TotalSeconds;

				// 挿入ソートをしています
				int	 j = 0;
				for( ; j < i; j++ ) {
					if( aSpan < aBackupSpans[ j ] ) {
						// 隙間を空ける
						for( int k = i; k > j; k-- ) {
							aBackupNames[ k ] = aBackupNames[ k - 1 ];
							aBackupSpans[ k ] = aBackupSpans[ k - 1 ];
						}
						break;
					}
				}
				aBackupNames[ j ] = aBackupName;
				aBackupSpans[ j ] = aSpan;
			}

			// 読み込みを試行
			for( int i = 0; i < BACKUP_MAX; i++ ) {
				// 読み込み成功ならバックアップ読み込み試行はやめる
				if( LoadFromFile( aBackupNames[ i ] ) ) {
					// Loading stops at the youngest backup that passes the hash check and decodes
					// to a JSON object. If none does, mValues stays as it was.
					break;
				}
			}
		}
	}
	private	bool	LoadFromFile( string iFileName )
	{
		byte[]	aBytes = null;

		// Any exception, including the one ComputeHash throws when the data file is missing,
		// counts as a failed read.
		try {
			aBytes = ReadFileWithHash( GetSavePath( iFileName ) );
		} catch {}
		if( aBytes == null ) {
			// 読み込みに失敗
			return false;
		}
		if( aBytes.Length == 0 ) {
			// ファイルに中身がない
			return false;
		}

		// The buffer has the ciphertext's length. Zeros padding is not removed on decryption, so
		// trailing zero bytes end up as NUL characters after the JSON text.
		byte[]	aDataStream = new byte[ aBytes.Length ];

		using( MemoryStream  aMemoryStream  = new MemoryStream( aBytes ) )
		using( CryptoStream  aCryptoStream  = new CryptoStream( aMemoryStream, CreateDecryptor(), CryptoStreamMode.Read ) ) {
			aCryptoStream.Read( aDataStream, 0, aDataStream.Length );
		}

		string	aJson = Encoding.UTF8.GetString( aDataStream );

		// Anything other than a JSON object counts as a failure and leaves the current values in
		// place.
		var	aValues = ( MiniJSON.Json.Deserialize( aJson ) as Dictionary<string, object> );
		if( aValues == null ) {
			return false;
		}

		mValues.Clear();
		mValues = aValues;
		return true;
	}
	private	void	SaveToFile()
	{
		byte[]	aSrc  = Encoding.UTF8.GetBytes( MiniJSON.Json.Serialize( mValues ) );
		byte[]	aDest;

		using( MemoryStream  aStream     = new MemoryStream() )
		using( CryptoStream  aCryptStream = new CryptoStream( aStream, CreateEncryptor(), CryptoStreamMode.Write ) ) {
			aCryptStream.Write( aSrc, 0, aSrc.Length );
			// FlushFinalBlock pads and emits the last block; without it, ToArray would miss the
			// final block of the ciphertext.
			aCryptStream.FlushFinalBlock();

			aDest = aStream.ToArray();
		}

		// メインファイル書き込み
		string	aSaveName			= ST_Settings.GetInstance().SaveFileName;

		string	aSavePath			= GetSavePath     ( aSaveName );
		string	aTemporaryPath		= GetTemporaryPath( aSaveName );

		WriteFileWithHash( aSavePath, aTemporaryPath, aDest );

		// 最古バックアップファイル差し替え
		string	aLastBackupName = null;
		double	aLastBackupAge	= 0.0;
		for( int i = 0; i < BACKUP_MAX; i++ ) {
			string	aBackupName	= GetBackupName( aSaveName, i );
			// For a missing file, File.GetLastWriteTimeUtc returns a fixed earliest date, so an
			// unused slot looks like the oldest backup and is filled first.
			double	aBackupAge	= GetAge( GetSavePath( aBackupName ) ).TotalSeconds;

			if( aBackupAge > aLastBackupAge ) {
				aLastBackupName	= aBackupName;
				aLastBackupAge	= aBackupAge;
			}
		}
		// Example: with backups aged 30 s and 90 s, the 90 s one is overwritten; if both are under
		// 60 s, no backup is written on this save.
		if( aLastBackupAge > BACKUP_SPAN_MIN ) {
			aSavePath			= GetSavePath     ( aLastBackupName );
			aTemporaryPath		= GetTemporaryPath( aLastBackupName );

			WriteFileWithHash( aSavePath, aTemporaryPath, aDest );
		}
	}
	private	void	DeleteFiles()
	{
		string	aSaveName	= ST_Settings.GetInstance().SaveFileName;

		string	aSavePath	= GetSavePath( aSaveName );
		DeleteFileWithHash( aSavePath );

		for( int i = 0; i < BACKUP_MAX; i++ ) {
			// The backup name is built from the full path, which resolves to the same file
			// SaveToFile writes through GetSavePath(GetBackupName(...)).
			DeleteFileWithHash( GetBackupName( aSavePath, i ) );
		}
	}
	private	static	string	GetBackupName( string iName, int iIndex )		{ return iName + string.Format( "_back{0:000}", iIndex ); }
	private	static	string	GetSavePath( string iName )						{ return Path.Combine( Application.persistentDataPath, iName ); }
	private	static	string	GetTemporaryPath( string iName )				{ return Path.Combine( Application.temporaryCachePath, iName ); }

	// ----------------------------------------------------------------

	private	static	byte[]		ReadFileWithHash( string iPath )
	{
		byte[]	aData = ReadFile( iPath );
		byte[]	aHash = new SHA256Managed().ComputeHash( aData );

		// The data is returned only when a hash file exists and matches byte for byte; otherwise
		// the result is null.
		return IsSame( aHash, ReadFile( iPath + HASH_EXTENSION ) ) ? aData : null;
	}
	private	static	void		WriteFileWithHash( string iPath, string iTemporaryPath, byte[] iData )
	{
		// The data is written before its hash. If a write stops between the two, the hash check
		// fails on load and the backups are tried instead.
		WriteFile( iPath, iTemporaryPath, iData );

		byte[]	aHash = new SHA256Managed().ComputeHash( iData );

		WriteFile( iPath + HASH_EXTENSION, iTemporaryPath + HASH_EXTENSION, aHash );
	}
	private	static	void		DeleteFileWithHash( string iPath )
	{
		DeleteFile( iPath                 );
		DeleteFile( iPath + HASH_EXTENSION );
	}

	// ----------------------------------------------------------------

	static	byte[]		ReadFile( string iPath )					{ return File.Exists( iPath ) ? File.ReadAllBytes( iPath ) : null; }
	private	static	void		WriteFile( string iPath, string iTemporaryPath, byte[] iData )
	{
		using( FileStream aStream = File.Create( iTemporaryPath ) ) {
			aStream.Write( iData, 0, iData.Length );
		}

		// File.Move throws when the destination already exists, so the old file must be deleted
		// first.
		DeleteFile( iPath );
		File.Move( iTemporaryPath, iPath );
	}
	private	static	void			DeleteFile( string iPath )					{ if( File.Exists( iPath ) ) File.Delete( iPath ); }

	// ----------------------------------------------------------------

	private	static	bool			IsSame( byte[] iBytesA, byte[] iBytesB )
	{
		// A missing array on either side counts as a mismatch.
		if( iBytesA == null ) {
			return false;
		}
		if( iBytesB == null ) {
			return false;
		}

		int	aLength = iBytesA.Length;
		if( iBytesB.Length != aLength ) {
			return false;
		}

		for( int i = 0; i < aLength; i++ ) {
			if( iBytesA[ i ] != iBytesB[ i ] ) {
				return false;
			}
		}

		return true;
	}
	private	static	TimeSpan		GetAge( string iPath )						{ return DateTime.UtcNow - File.GetLastWriteTimeUtc( iPath ); }

	private	static	ICryptoTransform	CreateEncryptor()
	{
		var	aSHA256 = new SHA256Managed();
		// Hashing gives a 32-byte key and a 32-byte IV, which match the 256-bit key size and block
		// size set in Initialize.
		byte[]	aKey = aSHA256.ComputeHash( Encoding.UTF8.GetBytes( AES_KEY ) );
		byte[]	aIV  = aSHA256.ComputeHash( Encoding.UTF8.GetBytes( AES_IV  ) );

		return sRijndael.CreateEncryptor( aKey, aIV );
	}
	private	static	ICryptoTransform	CreateDecryptor()
	{
		var	aSHA256 = new SHA256Managed();
		byte[]	aKey = aSHA256.ComputeHash( Encoding.UTF8.GetBytes( AES_KEY ) );
		byte[]	aIV  = aSHA256.ComputeHash( Encoding.UTF8.GetBytes( AES_IV  ) );

		return sRijndael.CreateDecryptor( aKey, aIV );
	}
}
