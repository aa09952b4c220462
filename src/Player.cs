using DG.Tweening;
using Dreamteck.Splines;
using UnityEngine;

/// <summary>
/// The player's ball. It rides a SplineFollower along the track, jumps on platforms and takes
/// their colour, scores, dies and revives. AI racers derive from it.
/// </summary>
public class Player : MonoSingleton<Player>
{
    public enum ScoreType
    {
        NONE = 0,
        JUMP
    }

    /// <summary>
    /// Platform and city colours in the order of the skins' numbered fields 1 to 4.
    /// </summary>
    private static readonly string[] colors = { "Red", "Green", "Yellow", "Purple" };

    public SplineFollower spline;
    public GameObject sphere;
    public GameObject tail;
    public GameObject wind;
    public GameObject fxSpark;
    public GameObject fxSplash;
    public FxGainStar fxGainPoint;

    public ScoreType scoreType = ScoreType.JUMP;
    public int BallScore = 1;
    public int Rank = 1;
    public float normalSpeed = 20f;
    public float maxSpeed = 40f;
    public float jumpHeight = 3f;
    public float jumpTime = 0.5f;

    public int Track { get; private set; }
    public bool IsLive { get; private set; } = true;
    public bool IsJumping { get; private set; }
    public bool UsedContinue { get; private set; }

    private Sequence speedUpSeq;
    private Tween cameraAnimation;
    private Vector3 cameraPosition;
    private Quaternion cameraRotation;

    public static int GetColorIndex(string colorTag)
    {
        int index = System.Array.IndexOf(colors, colorTag);
        return index < 0 ? 0 : index;
    }

    public static float GetRoadWidth()
    {
        return 2.5f;
    }

    /// <summary>
    /// Every run starts still, at the beginning of the track's origin.
    /// </summary>
    protected virtual void Awake()
    {
        spline.computer = MonoSingleton<StageManager>.Instance.origin;
        spline.follow = false;
        spline.Restart();

        if (Camera.main != null)
        {
            cameraPosition = Camera.main.transform.position;
            cameraRotation = Camera.main.transform.rotation;
        }
    }

    public void SetSpeed(float speed)
    {
        spline.followSpeed = speed;
        spline.follow = IsLive;
    }

    public void SetNormalSpeed()
    {
        SetSpeed(normalSpeed);
        StartSpeedUp();
    }

    /// <summary>
    /// Rolls on at the speed the run had reached, as after a revive.
    /// </summary>
    public void SetCurrentSpeed()
    {
        SetSpeed(spline.followSpeed);
        StartSpeedUp();
    }

    /// <summary>
    /// The speed rises by 1 every 5 seconds up to maxSpeed.
    /// </summary>
    void StartSpeedUp()
    {
        ClearSpeedUpSeq();
        speedUpSeq = DOTween.Sequence().AppendInterval(5f).AppendCallback(() =>
        {
            if (spline.followSpeed < maxSpeed)
                spline.followSpeed += 1f;
        }).SetLoops(-1, LoopType.Restart);
    }

    public void ClearSpeedUpSeq()
    {
        if (speedUpSeq != null)
            speedUpSeq.Kill();
        speedUpSeq = null;
    }

    public void Jump()
    {
        IsJumping = true;
        DOTween.Sequence()
            .Append(sphere.transform.DOLocalMoveY(jumpHeight, jumpTime * 0.5f))
            .Append(sphere.transform.DOLocalMoveY(0f, jumpTime * 0.5f))
            .AppendCallback(() => { IsJumping = false; });
    }

    /// <summary>
    /// The ball takes the colour and its skin's material; the main player's colour also tints the
    /// city.
    /// </summary>
    public void ChangeColor(string colorTag)
    {
        sphere.tag = colorTag;

        SkinInfo skin = MonoSingleton<SkinManager>.Instance.curSkinInfo;
        MeshRenderer mr = sphere.GetComponent<MeshRenderer>();
        if (mr != null)
            mr.material = new Material[] { skin.mat1, skin.mat2, skin.mat3, skin.mat4 }[GetColorIndex(colorTag)];

        if (this == Instance)
            MonoSingleton<StageManager>.Instance.ChangeCityColor(colorTag);
    }

    public void ShowGainPoint(int point, GameObject target, bool bPerfect)
    {
        FxGainStar fx = Instantiate(fxGainPoint);
        if (bPerfect)
            fx.ShowPerfect(point, "PERFECT", target.transform.position);
        else
            fx.ShowPoint(point, target.transform.position);

        // The score label shows the score, except in the modes whose label counts goal lines or
        // the race rank.
        if (GameLogic.gameMode != GameMode.SPEED && GameLogic.gameMode != GameMode.RACE)
            MonoSingleton<UI>.Instance.ingame.UpdatePoint((int)MonoSingleton<GameInfo>.Instance.Score);
    }

    public void ShowGainBallFx()
    {
        if (fxSpark != null)
            Destroy(Instantiate(fxSpark, sphere.transform), 1.0f);
    }

    public void LevelUp()
    {
        Track++;
    }

    /// <summary>
    /// Stops the ball, shows the splash if asked, and a second later ends the in-game state so the
    /// end state takes over.
    /// </summary>
    public void Dead(bool bShowPlayerSplash)
    {
        if (!IsLive)
            return;

        IsLive = false;
        spline.follow = false;
        ClearSpeedUpSeq();

        if (bShowPlayerSplash && fxSplash != null)
            Destroy(Instantiate(fxSplash, sphere.transform), 1.0f);
        dcUtil.PlaySound(MonoSingleton<SoundFx>.Instance.death);

        DOTween.Sequence().AppendInterval(1.0f).AppendCallback(() =>
        {
            GameController.Instance.gamestateInGame.End();
        });
    }

    /// <summary>
    /// Alive again with the run's one continue used; the in-game state sets the speed that rolls
    /// it on.
    /// </summary>
    public void Revive()
    {
        IsLive = true;
        IsJumping = false;
        UsedContinue = true;
    }

    public void StartShowWind()
    {
        wind.SetActive(true);
    }

    public void StopShowWind()
    {
        wind.SetActive(false);
    }

    /// <summary>
    /// The camera swings in from above and behind to its place behind the ball.
    /// </summary>
    public void ShowCameraAnimation()
    {
        StopCameraAnimation();
        Transform cam = Camera.main.transform;
        cam.position = cameraPosition + new Vector3(0f, 10f, -15f);
        cameraAnimation = cam.DOMove(cameraPosition, 1.5f);
    }

    public void StopCameraAnimation()
    {
        if (cameraAnimation != null)
            cameraAnimation.Kill();
        cameraAnimation = null;
    }

    public void SetCameraAsNormal()
    {
        StopCameraAnimation();
        Camera.main.transform.SetPositionAndRotation(cameraPosition, cameraRotation);
    }

    /// <summary>
    /// The skin's start animation: the ball pops up to full size.
    /// </summary>
    public void PlaySkinAnimation()
    {
        sphere.transform.localScale = Vector3.one * 0.5f;
        DOTween.Sequence().Append(sphere.transform.DOScale(1.2f, 0.15f)).Append(sphere.transform.DOScale(1f, 0.1f));
    }
}
