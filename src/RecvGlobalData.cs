/*
 * Keeps login identity, paid-stage products and Unity IAP state in one singleton that is also the
 * store listener. Init builds the stage-to-product map and the receipt validator. InitIAP then
 * registers those products with Unity Purchasing, and OnInitialized keeps the controller and
 * copies store prices into the map. ChoiseStage picks the product for a stage, and PurchaseStart
 * later buys it. ProcessPurchase validates the receipt, sends the Google Play token to the server
 * and confirms the purchase five seconds later. Google sign-in runs through InitSocial and then
 * SocialLogin, which store the user ID in m_strID.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

using GooglePlayGames.BasicApi;
using GooglePlayGames;
using System.Collections.Generic;

using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

//오브젝트 정보
public class PurchaseData
{
    /// <summary>
    /// Stage this product unlocks; it is also the key the product is stored under in
    /// m_mapProductID.
    /// </summary>
    public int m_iStage;
    public string m_strProductID = @"item";
    /// <summary>
    /// Placeholder price shown until OnInitialized copies the store's localized price string over
    /// it.
    /// </summary>
    public string m_strPrice = "9999999";
}


//Financial results
public class RecvGlobalData : 
    Singleton<RecvGlobalData>
    ,IStoreListener
{
    //로그인 시 약속된 정보
    public eSocialDefine g_eLoginSocialType;

    //아이템 색상 정보
    public ObscuredLong m_lIdx = 0;
    /// <summary>
    /// Bitmask of unlocked stages, where bit n stands for stage n; CheckItem reads it.
    /// </summary>
    public ObscuredInt m_iItemState = 0;

    //기록 여부
    public bool m_bRecord = false;

    //////////////////////////////////////////////
    //구글 플레이서비스 초기화 여부
    public bool m_bInitGoogle = false;
    public bool m_bLoginedFirebase = false;

    //IAP 초기화 여부
    public bool m_bInitIAP = false;

    //유저 고유 식별자(각 SNS마다 다름.)
    public string m_strID = null;
    
    //현재 구매할려는 스테이지값
    public ObscuredInt m_iNowStage = 0;

    //테이터 마이닝용
    public ObscuredFloat m_fMaxPreview = 0.0f;

    //내 상품을 미리 체크
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool m_bPreview = false;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool m_bCheck = false;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool m_bIsDev = true;

    //현재 구매할려는 상품 이름 설정
    public string m_strNowProductID;

    //SKU 정보를 우선적으로 가져와서 매칭돔
    public Dictionary< int, PurchaseData> m_mapProductID = null;

    /// <summary>
    /// Set in OnInitialized and null until the store finishes initializing; CoPurchaseStart checks
    /// for that.
    /// </summary>
    private IStoreController m_IAPcontroller;
    private IExtensionProvider m_IAPextensions;

    /// <summary>
    /// Built in Init from the store tangle data and the app identifier, and used by ProcessPurchase
    /// to parse receipts, so Init must run before any purchase arrives.
    /// </summary>
    private CrossPlatformValidator m_validator;


    //////////////////////////////////////////////////////////////////////////////
    public void Init()
    {
        //AntiCheat 초기화
        m_lIdx = 0;
        // 6 is binary 110, so stages 1 and 2 start unlocked; see CheckItem.
        m_iItemState = 6;//6은 2,3 게임에 대한 상품체크
        
        m_iNowStage = 0;

        m_bPreview = false;

        //1,2 스테이지는 무료, 3, 4, 5는 유료
        if ( m_mapProductID == null)
        {
            // Built only once, so a later Init keeps the prices that OnInitialized already filled
            // in.
            m_mapProductID = new Dictionary<int, PurchaseData>();

            // Stages 3 to 5 get product IDs ending in the stage minus 2; for example, stage 4 ends
            // in "item02".
            for (int i = 3; i <= 5; ++i)
            {
                PurchaseData kData = new PurchaseData();

                kData.m_iStage = i;
                kData.m_strProductID = "com.nordatec.pororohouse.item0" + (i-2);

                m_mapProductID.Add(i, kData);
            }
        }


        //Client 값
        var appIdentifier = Application.identifier;

        m_validator = new CrossPlatformValidator(
            GooglePlayTangle.Data(), 
            AppleTangle.Data(),
            UnityChannelTangle.Data(),
            appIdentifier);
     //IAP는 Game Center ID는 AndroidBundleID
    }

    //해당 스테이지에 맞게 상품을 구매 했는지 체크
    public bool CheckItem()
    {
        // Stage numbers of 100 and above count as owned without looking at the bitmask.
        if ( m_iNowStage >= 100)
        {
            return true;
        }

        // Tests bit m_iNowStage. With the initial state 6, stage 2 gives 6 & 4 = 4 and passes,
        // while stage 3 gives 6 & 8 = 0 and fails.
        return (((m_iItemState & (0x01 << m_iNowStage)) > 0) ? true : false);
    }

    //선택한 스테이지에 상품 이름을 선택해 준다.
    public void ChoiseStage( int iStage )
    {
        // Stored even when no product matches, so CheckItem and GetNowStagePrice follow the latest
        // choice.
        m_iNowStage = iStage;

        DebugLog.Log("ChoiseStage");

        // Before Init builds the map, the product ID is left unchanged.
        if ( m_mapProductID == null)
        {
            return;
        }

        PurchaseData kData = null;
        if (m_mapProductID.TryGetValue(iStage, out kData))
        {
            m_strNowProductID = kData.m_strProductID;
            DebugLog.Log("ProductID : " + m_strNowProductID);
        }
        else
        {
            // Stages without a product, such as free stages 1 and 2, clear the ID so that
            // CoPurchaseStart buys nothing.
            m_strNowProductID = null;
        }
    }

    /// <summary>
    /// Looks up the price of the stage last passed to ChoiseStage; it expects Init to have built
    /// the map.
    /// </summary>
    public string GetNowStagePrice()
    {
        PurchaseData kData = null;
		if (m_mapProductID.TryGetValue(m_iNowStage, out kData))
        {
            return kData.m_strPrice;
        }

        // Stages with no product get the fixed text "0000".
        return "0000";
    }

    /// <summary>
    /// Same lookup as GetNowStagePrice but for any stage ID, with the same "0000" result for stages
    /// without a product.
    /// </summary>
    public string GetStagePrice( int iStageID)
    {
        PurchaseData kData = null;
        if (m_mapProductID.TryGetValue(iStageID, out kData))
        {
            return kData.m_strPrice;
        }
        return "0000";
    }
    //////////////////////////////////////////////////////////////////////////////
    public void InitSocial(eSocialDefine eType)
    {
        // Only the Google type has setup work here; other types do nothing.
        if ( eType == eSocialDefine.Social_Google )
        {
            InitGooglePlayService();
        }
    }

    public void SocialLogin(eSocialDefine eType)
    {
        // Social_None sets a fixed test ID at once, with no sign-in.
        if (eType == eSocialDefine.Social_None)
        {
            //테스트용 ID 설정
            RecvGlobalData.Instance.m_strID = "test_bradevio_babo_1234_!@$";

            return;
        }
        if (eType == eSocialDefine.Social_Google)
        {
            if (Social.localUser != null)
            {
                // Authentication is asynchronous: m_strID is set later in
                // Google_AuthenticateHandler. Social.localUser goes through Play Games only after
                // InitSocial has activated the platform.
                Social.localUser.Authenticate(Google_AuthenticateHandler);
            }
        }
    }

    //구글 플레이서비스 초기화
    void InitGooglePlayService()
    {
        // m_bInitGoogle makes the setup run once, even if InitSocial is called again.
        if (m_bInitGoogle == false)
        {
            m_bInitGoogle = true;

            // Requests an ID token along with sign-in.
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration
                .Builder()
                .RequestIdToken()
                .Build();

            PlayGamesPlatform.InitializeInstance(config);

            //Enable debug log.
            PlayGamesPlatform.DebugLogEnabled = true;
            //Activate the Google Play Games platform.
            PlayGamesPlatform.Activate();
        }
    }

    private void Google_AuthenticateHandler(bool result)
    {
        if (result)
        {
            // On failure, m_strID keeps whatever value it had before.
            RecvGlobalData.Instance.m_strID = Social.localUser.id;
        }
        else
        {
            DebugLog.Log("Google_AuthenticateHandler false");
        }
    }
    //////////////////////////////////////////////////////////////////////////////
    //IAP
    //////////////////////////////////////////////////////////////////////////////
    public void InitIAP()
    {
        // A second call after success does nothing.
        if (RecvGlobalData.Instance.m_bInitIAP)
        {
            return;
        }

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Without Init's product map, nothing is registered and m_bInitIAP stays false, so
        // PurchaseStart keeps sending the player to the main menu.
        if (RecvGlobalData.Instance.m_mapProductID == null)
        {
            return;
        }

        foreach (KeyValuePair<int, PurchaseData> item in RecvGlobalData.Instance.m_mapProductID)
        {
            string strItemKey = item.Value.m_strProductID;
            // Each stage product is registered as consumable under the same ID for both the Google
            // Play and Mac App Store stores.
            builder.AddProduct(strItemKey, ProductType.Consumable,
                new IDs()
                {
                        {strItemKey, "GooglePlay"},
                        {strItemKey, "MacAppStore"}
                }
            );
        }

        // The result arrives through OnInitialized or OnInitializeFailed on this object.
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Kept for the later InitiatePurchase and ConfirmPendingPurchase calls.
        m_IAPcontroller = controller;

        m_IAPextensions = extensions;

        DebugLog.Log("OnInitialized");

        DebugLog.Log("Available items:");
        // Only products the store reports as purchasable are logged and priced; the others keep
        // the placeholder price.
        foreach (var item in controller.products.all)
        {
            if (item.availableToPurchase)
            {
                DebugLog.Log(string.Join(" - ",
                    new[]
                    {
                                item.metadata.localizedTitle,
                                item.metadata.localizedDescription,
                                item.metadata.isoCurrencyCode,
                                item.metadata.localizedPrice.ToString(),
                                item.metadata.localizedPriceString,
                                item.transactionID
                    }));

                // Matches products by ID and replaces the placeholder price with the store's
                // localized price string.
                foreach (KeyValuePair<int, PurchaseData> data in RecvGlobalData.Instance.m_mapProductID)
                {
                    string strItemKey = data.Value.m_strProductID;

                    if (item.definition.id.Equals(strItemKey))
                    {
                        data.Value.m_strPrice = item.metadata.localizedPriceString;
                    }
                }
            }
        }
        // Set only here, after prices are copied, so PurchaseStart proceeds only once the store is
        // ready.
        RecvGlobalData.Instance.m_bInitIAP = true;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // On failure m_bInitIAP stays false, so a later InitIAP call tries again.
        DebugLog.Log(error);
    }
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // The buy popup closes as soon as a purchase result arrives, before the receipt is
        // checked.
        SingletonMonoDontDestroy<WindowManager>.Instance.CloseBuyPopup();

        DebugLog.Log("Purchase OK: " + e.purchasedProduct.definition.id);
        DebugLog.Log("Receipt received: " + (e.purchasedProduct.receipt != null));

        string token = null;


        // Validate parses the receipt with the tangle data from Init. The purchase token of the
        // first Google Play receipt is taken, and the loop stops there.
        IPurchaseReceipt[] receiptCollection = m_validator.Validate(e.purchasedProduct.receipt);
        foreach (IPurchaseReceipt receipt in receiptCollection)
        {
            GooglePlayReceipt google = receipt as GooglePlayReceipt;
            if (null != google)
            {
                token = google.purchaseToken;
                break;
            }
        }

        if (token != null)
        {
            //인앱 결제 검증 패킷 요청
            SingletonMono<CommonWebPacketProcess>.Instance.Send_Packet_Packet_IAP(token);
            // The confirmation coroutine runs on the ServiceManager instance after the token is
            // sent for server verification.
            SingletonMonoDontDestroy<ServiceManager>.Instance.StartCoroutine(ConfirmPendingPurchaseAfterDelay(e.purchasedProduct));
        }
        else
        {
            // Without a token no confirmation is scheduled here, so the purchase stays pending in
            // Unity Purchasing.
            DebugLog.Log("Token NULL");
        }

        // Always returns Pending. The transaction is finished only by ConfirmPendingPurchase,
        // either after the delay or in OnPurchaseFailed on a duplicate transaction.
        return PurchaseProcessingResult.Pending;
    }

    IEnumerator ConfirmPendingPurchaseAfterDelay(Product p)
    {
        // Uses real time, so the 5-second wait is not affected by Time.timeScale; the loop yields
        // one frame per pass.
        float fEndTime = Time.realtimeSinceStartup + 5.0f;
        while (Time.realtimeSinceStartup < fEndTime)
        {
            yield return null;
        }

        // Confirming completes the transaction, so Unity Purchasing stops delivering it to
        // ProcessPurchase on later launches.
        m_IAPcontroller.ConfirmPendingPurchase(p);
    }
    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {

        DebugLog.Log("Purchase failed: " + item.definition.id);
        DebugLog.Log(r);

        // Reopens the buy popup; OpenBuyPopup does nothing if one is still open.
        if ( SingletonMonoDontDestroy<WindowManager>.Instance != null)
        {
            SingletonMonoDontDestroy<WindowManager>.Instance.OpenBuyPopup();
        }

        if (r == PurchaseFailureReason.DuplicateTransaction)
        {
            // A duplicate transaction is confirmed at once, and the server is asked to recheck
            // purchases.
            m_IAPcontroller.ConfirmPendingPurchase(item);
            //결제 Check하러 가자
            SingletonMono<CommonWebPacketProcess>.Instance.Send_Packet_IAPSign();
        }
    }

    public void PurchaseStart()
    {
        // Without store initialization the purchase is dropped and the MainMenu scene is loaded.
        if (false == m_bInitIAP)
        {
            DebugLog.Log("IAP Init Not");

            UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
            //IAP 가 꺼져 있으면 초기 화면(로비)으로 이동
            
            return;
        }

        SingletonMonoDontDestroy<ServiceManager>.Instance.StartCoroutine(CoPurchaseStart());
    }
    IEnumerator CoPurchaseStart()
    {
        //압력된 후 딜레이. 구매하기 버튼을 누른 UI가 정상화되는 시간(약 0.1 초) 이후에 수행
        yield return new WaitForSeconds(0.1f);

        DebugLog.Log("Purchase Start : " + m_strNowProductID );
        // Nothing is bought when ChoiseStage found no product or when the store controller was
        // never set.
        if (m_strNowProductID != null && m_IAPcontroller != null)
        {
            DebugLog.Log("InitiatePurchase : " + m_strNowProductID);
            // The outcome comes back through ProcessPurchase or OnPurchaseFailed.
            m_IAPcontroller.InitiatePurchase(m_strNowProductID);
        }
    }
}
