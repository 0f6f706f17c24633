using System;
using Ads;
using UnityEngine;

/// <summary>
/// Сохраняемый класс базовых данных пользователя с сериализованными полями его сохранения
/// Необходим для корректной совместимости данных при их вставке и выгрузке между разными игроками
/// </summary>
[Serializable]
public class SaveUserData
{
    public ScenesData scenesData;
    public             ProgressData  progressData = new ProgressData();
    public             QuestData     questData = new QuestData();
    [SerializeField] 
    protected          BuildingData  buildingData = new BuildingData();
    public             BusinessData  businessData = new BusinessData();
    [SerializeField] 
    protected CharacterData characterData = new CharacterData();
    
    public AreaData         areaData = new AreaData();
    public AdvertisementData adsData = new AdvertisementData();
    public RequestData      requestData = new RequestData();
    public UserData         userData = new UserData();
    
    public IAPData          iapData = new IAPData();
    public TrackerData      adjustData = new TrackerData();
    public FUEData          fueData = new FUEData();
    public ABTestData       abData = new ABTestData();
    public ABTestEventData  abEventData = new ABTestEventData();
    public ShopData         shopData = new ShopData();
    public TrainingData     trainingData = new TrainingData();
    public EventData        eventData = new EventData();
    public DailyBonusData   dailyBonusData = new DailyBonusData();
    public CustomData       customData = new CustomData();
    public ReferralsData    referralsData = new ReferralsData();
    public MailData         mailData = new MailData();
    
    /// <summary>
    /// The default scene wraps these same building and character objects, so both paths see one set
    /// of data.
    /// </summary>
    public SaveUserData()
    {
        scenesData = new ScenesData(progressData, buildingData, characterData);
    }
    
    /// <summary>
    /// No scenes object is built here; the SceneData getter creates it on first access.
    /// </summary>
    public SaveUserData(bool init)
    {
        if (init)
        {
            progressData.InitCurrency();
        }
    }

    //  предоставляет доступ к текущим данным сцены.
    // при первом запуске игры данных для сцены не существует, поэтому создаём пустую
    public SceneData SceneData
    {
        get
        {
            if(scenesData == null)
            {
                scenesData = new ScenesData(progressData, buildingData, characterData);
            }

            return scenesData.GetCurrentSceneData();
        }
    }
    
    // методы нужно вызвать даже если сервисы не инициализированы, чтобы обновить поля с null
    //  вызывается из SaveController для обновления всех данных
    public void Update()
    {
        progressData.Update();
        questData.Update();
        // SceneData picks its entry through progressData.s, so it runs after progressData.Update.
        SceneData.Update();
        businessData.Update();
        areaData.Update();
        requestData.Update();
        userData.Update();        
        
        iapData.Update();
        adsData.Update();
        adjustData.Update();
        fueData.Update();
        abData.Update();
        shopData.Update();
        trainingData.Update();
        // Event saving runs through the event controller, not through this object's fields.
        eventData.Update();
        dailyBonusData.Update();
        customData.Update();
        referralsData.Update();
        mailData.Update();
    }
    
    // методы нужно вызвать даже если сервисы не инициализированы, чтобы обновить их
    //  вызывается из SaveController для применения всех данных к игровым сервисам
    public void Apply()
    {
        progressData.Apply();
        questData.Apply();
        // Applies buildings and characters of the current scene, picked through progressData.s.
        SceneData.Apply();
        businessData.Apply();
        areaData.Apply();
        requestData.Apply();
        userData.Apply();
        
        iapData.Apply();
        adsData.Apply();
        adjustData.Apply();
        fueData.Apply();
        abData.Apply();
        shopData.Apply();
        trainingData.Apply();
        // Empty on purpose, so loading pushes no event state from here.
        eventData.Apply();
        dailyBonusData.Apply();
        customData.Apply();
        referralsData.Apply();
        mailData.Apply();
    }
    
    public override string ToString()
    {
        // Includes public fields and fields marked SerializeField only.
        return JsonUtility.ToJson(this);
    }
}
