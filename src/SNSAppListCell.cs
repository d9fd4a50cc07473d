/*
 * Shows one app in an SNS app list: its Start coroutine waits frame by frame until SetData
 * supplies icon data, then fills in the name label and, if present, the icon texture.
 */
using System.Collections;
using UnityEngine;
using TalsaRa;

public class SNSAppListCell : CommonCellBase
{
    [SerializeField]
    private UITexture _appIconTexture;
    [SerializeField]
    private UILabel _appInfoLabel;

    private bool _init;
    
    public SNSAppIconData IconData{ get; private set; }

    private IEnumerator Start ()
    {
        while ( !_init )
        {
            // Waits one frame per pass; if SetData is never called, the cell stays blank.
            yield return 0;
        }
        
        if ( IconData != null )
        {
            _appInfoLabel.text = IconData.appName;
            // A null texture leaves the prefab's texture unchanged.
            if ( IconData.iconTex != null )
            {
                _appIconTexture.mainTexture = IconData.iconTex;
            }
        }
    }

    private void Update ()
    {
        
    }

    public void SetData ( SNSAppIconData iconData )
    {
        IconData = iconData;
        _init = true;
    }
}
