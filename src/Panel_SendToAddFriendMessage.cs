/*
 * Shows a prompt offering to send a friend request about the pokemon borrowed for a fight, with
 * that pokemon's image and identifier. ShowPanel fills the view and rebinds both buttons. If the
 * rented-pokemon flag is set, either button first clears it and restores the player's own bag.
 * Confirm then sends the request through NetVerUtil. After success, after failure once its box is
 * confirmed, or after cancel, the panel hides, isUseSystemPkm is cleared and the fighting panel is
 * deleted.
 */
using System;
using UnityEngine;

public class Panel_SendToAddFriendMessage : MonoBehaviour
{
    [SerializeField]
    private GameObject root;
    [SerializeField]
    private UITexture icon;
    [SerializeField]
    private UILabel lab_name;
    [SerializeField]
    private GameObject okBtn;
    [SerializeField]
    private GameObject cancelBtn;

    private AudioManager audioMgr;
    int group = 10086;

    //创建单例
    public static Panel_SendToAddFriendMessage Instance
    {
        get;
        private set;
    }

    //是否使用系统给你的支援宠物
    [HideInInspector]
    public bool isUseSystemPkm = false;
    
    void Awake()
    {
        Instance = this;
        audioMgr = ResourceMgr<AudioClip, AudioManager>.Instance;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    //展示发送好友请求的界面
    public void ShowPanel()
    {
        root.SetActive(true);
        // pkmRentIndex must be a valid index into both pokemons and changePkmIndex, because the
        // same slot supplies the image, the label and the request target.
        PokemonData pokemonData = DataManager.I.currData.pokemons[DataManager.I.currData.pkmRentIndex];
        //头像
        ResourceMgr<Texture, TextureManager>.Instance.LoadUncompressed(pokemonData.GetDatabase().image, group, (tex=>
        {
            icon.mainTexture = tex;
        }));
        //名字
        lab_name.text = DataManager.I.currData.changePkmIndex[DataManager.I.currData.pkmRentIndex].ToString();

        string usrId = DataManager.I.currData.changePkmIndex[DataManager.I.currData.pkmRentIndex].ToString();

        // Assigning onClick replaces any earlier handler, so calling ShowPanel again does not
        // stack requests.
        UIEventListener.Get(okBtn).onClick = (go =>
        {
            audioMgr.ClickPlay(SoundType.Click);
            Debug.Log("点击了确定按钮");

            //ok,好友成功，就取消借来的宠物界面，并且恢复我的原始数据
            if (DataManager.I.currData.isUsePkmRentToFighting)
            {
                DataManager.I.currData.isUsePkmRentToFighting = false;
                DataManager.I.currData.ResetPokemonBag(true);
            }

            Action<string> onSent = friendId => {
                MonoSingleton<GetAwardsManager>.Instance.SetMallTips("好友请求发送成功");
                root.SetActive(false);
                isUseSystemPkm = false;

                Panel_Fighting.Instance.DeletePanel();
            };

            Action<int> onFailed = status => {
                UISingleton<UIConfirmationBox>.Instance.Show("好友请求失败", () => {
                    root.SetActive(false);
                    isUseSystemPkm = false;

                    Panel_Fighting.Instance.DeletePanel();
                });
            };

            NetVerUtil.Instance.AddFriendAfterAssist(onSent, onFailed, null, usrId);

        });

        UIEventListener.Get(cancelBtn).onClick = (go =>
        {
            audioMgr.ClickPlay(SoundType.Click);
            Debug.Log("点击了取消按钮");
            if (DataManager.I.currData.isUsePkmRentToFighting)
            {
                DataManager.I.currData.isUsePkmRentToFighting = false;
                DataManager.I.currData.ResetPokemonBag(true);
            }
            root.SetActive(false);
            isUseSystemPkm = false;
            Panel_Fighting.Instance.DeletePanel();
        });
    }
}
