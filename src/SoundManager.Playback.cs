/*
 * Plays background music and sound effects as prefab copies placed under this object, and reads
 * and saves the on/off settings in PlayerPrefs. Each SoundIndex is routed by where it sits in the
 * enum. Music before BGM_BATTLE1 loads at once from Resources/Sound/BGM. Later music loads through
 * AssetManager and is set up in loadBGMComplete. Effects below FX_UNIT_ATTACK load from
 * Resources/Sound/FX and are cached in fxObjList. One-shot effects wait in effectList until Update
 * destroys them once they stop playing, and loops wait in loopList, one per index, until stopped.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// SM : Sound Manager
/// </summary>

public partial class SoundManager : MonoBehaviour {
    Transform m_Trans;
    public bool BgSoundOn = false;
	public bool EffSoundOn = false;

    Bgm_Control bgmSnd;
    /// <summary>
    /// Starts as NONE, so PlayBgm(NONE) on a fresh manager changes nothing.
    /// </summary>
    SoundIndex bgmSoundIndex;
    public List<AudioSource> effectList = new List<AudioSource>();
    
    [HideInInspector] public Dictionary<SoundIndex, AudioSource> loopList = new Dictionary<SoundIndex, AudioSource>();
    public Dictionary<SoundIndex, Object> fxObjList = new Dictionary<SoundIndex, Object>();

    private StringBuilder m_path = new StringBuilder(64);

    private string fxPath = "Sound/FX/{0}";
    /// <summary>
    /// Holds the volume of the latest playUnitFxSound call and is read only when a load completes,
    /// so two overlapping loads both use the later volume.
    /// </summary>
    float effVol;
    float bgVol = 1.0f;
    float localBgVol = 0.6f;

    void Awake()
    {
        m_Trans = transform;
    }

    void Start()
    {
        // Only the FX key is checked, so on first run both settings default to on.
        if( !PlayerPrefs.HasKey( TextData.FXSoundKey ) )
        {
            PlayerPrefs.SetInt( TextData.FXSoundKey, 1 );
            PlayerPrefs.SetInt( TextData.BGSoundkey, 1 );
        }
        EffSoundOn = PlayerPrefs.GetInt( TextData.FXSoundKey ) == 1;
        BgSoundOn = PlayerPrefs.GetInt( TextData.BGSoundkey ) == 1;
    }
    void Update()
    {
        // Walking backwards keeps removals from shifting entries that are still to be checked.
        for( int i = effectList.Count - 1; i >= 0; --i )
        {
            if( !effectList[i].isPlaying )
            {
                Destroy( effectList[i].gameObject );
                effectList.Remove( effectList[i] );
            }
        }
    }

    public void PlayBgm( SoundIndex index )
    {
        // Asking again for the track already set does nothing, so it does not restart.
        if( index != bgmSoundIndex )
        {
            ReleaseBGM();
            if( index != SoundIndex.NONE )
            {
                bgmSoundIndex = index;
                // For example, BGM_TOWNSOUND (1) is below BGM_BATTLE1 (3) and loads locally, while
                // BGM_Main, which comes after it, goes through AssetManager.
                if( index < SoundIndex.BGM_BATTLE1 )
                {
                    loadLocalBGM( index.ToString() );
                }
                else
                {
                    AssetManager.instance.LoadBGM( index.ToString(), new assetLoadCompleteDel( loadBGMComplete ) );
                }
            }
        }
    }

    void loadBGMComplete( string _name )
    {
        // A finished load is dropped if another track was requested in the meantime or a track
        // object already exists.
        if( !string.IsNullOrEmpty( _name ) && _name == bgmSoundIndex.ToString() && bgmSnd == null )
        {
            GameObject go = Instantiate( AssetManager.instance.getAssetSound( _name ) ) as GameObject;
            go.transform.parent = m_Trans;
            bgmSnd = go.GetComponent<Bgm_Control>();
            bgmSnd.setVolume( bgVol );
            // The music object is kept inactive while music is off, so BgmOn can start it later
            // without loading again.
            go.SetActive( BgSoundOn );
        }
    }

    void loadLocalBGM( string _name )
    {
        if( !string.IsNullOrEmpty( _name ) )
        {
            GameObject go = Instantiate( Resources.Load( string.Format( "Sound/BGM/{0}", _name ) ) ) as GameObject;
            go.transform.parent = m_Trans;
            bgmSnd = go.GetComponent<Bgm_Control>();
            bgmSnd.setVolume( localBgVol );
            go.SetActive( BgSoundOn );
        }
    }

    void ReleaseBGM()
    {
        if( bgmSnd != null )
        {
            Destroy( bgmSnd.gameObject );
            bgmSnd = null;
        }
        // Indexes above BGM_BATTLE1 are released from AssetManager under the same name that loaded
        // them.
        if( bgmSoundIndex != SoundIndex.NONE && bgmSoundIndex > SoundIndex.BGM_BATTLE1 )
        {
            AssetManager.instance.ReleaseAsset( bgmSoundIndex.ToString() );
        }
        // Clearing the index lets the next PlayBgm load any track again, the same one included.
        bgmSoundIndex = SoundIndex.NONE;
    }

    public void BgmOn( bool bOn )
    {
        BgSoundOn = bOn;
        if( bgmSnd != null )
        {
           bgmSnd.gameObject.SetActive( BgSoundOn );
        }
    }

    public void EffectOn( bool bOn )
    {
		EffSoundOn = bOn;
        // Only one-shot effects are destroyed here, and loops in loopList keep playing until
        // stopAllLoopSound or stopFxSound runs.
        if( !EffSoundOn )
            EffectSoundRelease();
    }

    public void EffectSoundRelease()
    {
        for( int i = effectList.Count - 1; i >= 0; --i )
        {
            Destroy( effectList[i].gameObject );
            effectList.Remove( effectList[i] );
        }
    }

    public void playFxSound( SoundIndex type )
    {
        playFxSound( type , false );
    }

    public void playFxSound( SoundIndex type , bool bLoop )
    {
        if( EffSoundOn == false )
            return;
        if( type == SoundIndex.NONE )
            return;
        // Indexes from FX_UNIT_ATTACK (99) upward are ignored by this method.
        if( type < SoundIndex.FX_UNIT_ATTACK )
        {
            // A loop already running for this index is not started twice, but one-shots of the
            // same index can overlap.
            if( bLoop && loopList.ContainsKey( type ) )
                return;
            AudioSource src = CreateFxSound( type );
            if( src != null )
            {
                if( bLoop )
                {
                    src.loop = true;
                    loopList.Add( type, src );
                }
                else
                    effectList.Add( src );
            }
        }
    }

    public void playUnitFxSound( string _name )
    {
        playUnitFxSound( _name, 1.0f );
    }

    public void playUnitFxSound( string _name, float vol )
    {
        if( EffSoundOn == false )
            return;
        if( string.IsNullOrEmpty( _name ) )
            return;
        effVol = vol;
        AssetManager.instance.LoadFX( _name, new assetLoadCompleteDel( LoadFxAssetSound ) );
    }

    public void stopFxSound( SoundIndex type )
    {
        if( loopList.ContainsKey( type ) )
        {
            loopList[type].Stop();
            Destroy( loopList[type].gameObject );
            loopList.Remove( type );
        }
    }

    public void stopAllLoopSound()
    {
        // Destroying objects does not change the dictionary, so enumerating is fine, and the
        // entries are cleared afterwards.
        Dictionary<SoundIndex, AudioSource>.Enumerator iter = loopList.GetEnumerator();
        while( iter.MoveNext() )
        {
            iter.Current.Value.Stop();
            Destroy( iter.Current.Value.gameObject );
        }
        loopList.Clear();
    }
    
    AudioSource CreateFxSound( SoundIndex _type )
    {
        if( !fxObjList.ContainsKey( _type ) )
        {
            // The builder is reused for each path, so FX_UPGRADE becomes "Sound/FX/FX_UPGRADE".
            m_path.Length = 0;
            m_path.AppendFormat( fxPath, _type.ToString() );
            // Whatever Resources.Load returns is cached, so later calls for this index skip
            // loading.
            fxObjList.Add( _type, Resources.Load( m_path.ToString() ) );
        }
        GameObject go = Instantiate( fxObjList[_type] ) as GameObject;
        if( go != null )
        {
            go.transform.parent = m_Trans;
            return go.GetComponent<AudioSource>();
        }
        return null;
    }

    public void LoadFxAssetSound( string filename )
    {
        Object tmp = AssetManager.instance.getAssetSound( filename );
        if( tmp != null )
        {
            GameObject go = Instantiate( tmp ) as GameObject;
            go.transform.parent = m_Trans;
            AudioSource src = go.GetComponent<AudioSource>();
            if( src != null )
            {
                // effVol comes from the playUnitFxSound call that was made last, not from the one
                // that started this load.
                src.volume = effVol;
                effectList.Add( src );
            }
        }
    }

    public void saveSoundSetting()
    {
        // Start reads these keys back, with 1 meaning on.
        PlayerPrefs.SetInt( TextData.FXSoundKey, EffSoundOn ? 1 : 0 );
        PlayerPrefs.SetInt( TextData.BGSoundkey, BgSoundOn ? 1 : 0 );
    }
}

/// <summary>
/// The order of the values is relied on, because playback compares them against BGM_BATTLE1 and
/// FX_UNIT_ATTACK.
/// </summary>
public enum SoundIndex
{
    NONE,
    BGM_TOWNSOUND,
    BGM_POWERMODE,
    BGM_BATTLE1,
    BGM_BATTLE2,
    BGM_TITLE,
    FX_UPGRADE,
    FX_CHAINKILL,
    FX_MWCHARGE,
    FX_MWSPAWNFX,

    FX_MAP_CLOSE,
    FX_SPELL_BOX_ATTACH,

    // Game music: after BGM_BATTLE1, so it loads from the asset bundle by name.
    BGM_Main,
    BGM_Map,
    BGM_Battle,
    BGM_PVP,
    BGM_RaidBoss,

    // Game effects: before FX_UNIT_ATTACK, so they load from Resources/Sound/FX.
    Start_Logo,
    menu_button_1,
    Menu_buy,
    Menu_sell,
    SoldOut,
    equip,
    Hero_upgrade,
    Skill_levup,
    Star_result,
    Stage_G_Start,
    StgStart1,
    Gacha_start,
    Gacha_hero,
    Gacha_result,
    In_count,
    In_ing,
    in_success,
    in_fail,
    Company_Tap,
    skillGaugeEffectSound,
    dropSound,
    levelupSound,
    successSound,
    failSound,
    
    /// <summary>
    /// Values from here upward are ignored by playFxSound, and no value lies between failSound and
    /// 99.
    /// </summary>
    FX_UNIT_ATTACK = 99,
    FX_UI_BUTTON_CLICK = 100
}
