/*
 * Moves a missile sprite from its launch point to a target along a straight line or an arc, then
 * hands its transform to a finish callback and destroys itself. Initialize picks a movement object
 * from remoteType, and Update feeds it a progress value each frame until progress reaches 1. The
 * callback runs on the frame after the last move, or at once with no flight when the sprite name
 * does not resolve.
 */
using UnityEngine;
using HDDefine;

public class Missile : MonoBehaviour
{
    public UISprite sprite;
    public float GotoTime = 1f;

    #region MissileMovement

    /// <summary>
    /// 미사일 궤적 공통
    /// </summary>
    private abstract class MissileMovement
    {
        /// <summary>
        /// Set by Missile.Update once progress reaches 1; the next Update then fires the finish
        /// callback.
        /// </summary>
        public bool isFinish { get; set; }

        protected Vector3 TargetPos;
        protected Vector3 StartPos;
        protected float fTime;
        protected GameObject Object;
        protected Vector3 distance;

        /// <summary>
        /// 초기화
        /// </summary>
        /// <param name="Object"></param>
        /// <param name="StartPos"></param>
        /// <param name="TargetPos"></param>
        public virtual void Initialize(GameObject Object, Vector3 StartPos, Vector3 TargetPos)
        {
            this.fTime = 0f;
            this.isFinish = false;

            this.Object = Object;
            this.StartPos = StartPos;
            this.TargetPos = TargetPos;
            // Cached so the straight path only has to scale it by progress.
            this.distance = TargetPos - StartPos;
        }

        public abstract void Update(float timeScale);
    }

    /// <summary>
    /// 일직선
    /// </summary>
    private class MissileMovementBeeline : MissileMovement
    {
        public override void Update(float timeScale)
        {
            this.Object.transform.localPosition = StartPos + distance * timeScale;
        }
    }

    /// <summary>
    /// 포물선
    /// </summary>
    private class MissileMovementparabola : MissileMovement
    {
        float StartAngle;
        Vector3 CenterPos;
        public float Length;
        public float AngleLength;
        public Vector3 StartPosition;

        public override void Initialize(GameObject Object, Vector3 StartPos, Vector3 TargetPos)
        {
            base.Initialize(Object, StartPos, TargetPos);

            Vector3 A = StartPos;
            Vector3 B = TargetPos;
            // The arc centre is the midpoint of start and target, pushed 200 units down. The
            // missile then travels a circle of radius |centre − start| between the two angles.
            CenterPos = (A + B) / 2f + new Vector3(0f, -200f, 0f);

            Vector3 c = CenterPos - A;
            Vector3 d = CenterPos - B;

            Length = c.magnitude;
            // Both angles are of vectors pointing from a point to the centre. Example: start (0,0)
            // and target (400,0) give centre (200,-200), angleA -45 and angleB -135, so
            // AngleLength is -90.
            float angleA = Mathf.Atan2(c.y, c.x) * Mathf.Rad2Deg;
            float angleB = Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg;

            AngleLength = angleB - angleA;
            // Adding 180 makes the angle point from the centre out to the start, so progress 0
            // puts the missile on the start. In the example StartAngle is 135 and progress 1
            // reaches 45, which is (400,0), sweeping over the top.
            StartAngle = 180 + angleA;

            StartPosition = CenterPos;
        }

        public override void Update(float timeScale)
        {
            float angle = StartAngle + AngleLength * timeScale;
            this.Object.transform.localPosition = StartPosition + new Vector3(Length * Mathf.Cos(angle * Mathf.Deg2Rad), Length * Mathf.Sin(angle * Mathf.Deg2Rad), 0f);
            // Subtracting 90 from the radius angle turns the sprite along the circle's tangent: 45
            // degrees at launch and -45 at the end in the example.
            this.Object.transform.eulerAngles = new Vector3(0f, 0f, angle - 90f);
        }
    }
    #endregion


    private RemoteAttack remoteAttack;
    private float fTime;
    private System.Action<Transform> finishAction;
    private MissileMovement movement;

    public void Initialize(RemoteAttack remoteAttack, Vector3 TargetPos, System.Action<Transform> finishAction)
    {
        this.remoteAttack = remoteAttack;
        this.finishAction = finishAction;
        this.sprite.spriteName = this.remoteAttack.imageName;

        if (this.sprite.isValid)
        {
            this.sprite.MakePixelPerfect();

            // remoteType 1 selects the straight path and 2 the arc.
            switch (this.remoteAttack.remoteType)
            {
                case 1:
                    this.movement = new MissileMovementBeeline();
                    break;
                case 2:
                    this.movement = new MissileMovementparabola();
                    break;
            }
            // The path starts at the missile's current position shifted by StartPosition.
            this.movement.Initialize(this.gameObject, this.transform.localPosition + this.remoteAttack.StartPosition, TargetPos);
            this.gameObject.transform.localScale = new Vector3(remoteAttack.Scale, remoteAttack.Scale, remoteAttack.Scale);
        }
        else
        {
            //공격 이미지가 없으면 바로 적중 처리
            finishAction(this.transform);
            Destroy(this.gameObject);
        }
    }

    void Update()
    {
        if (!movement.isFinish)
        {
            // Progress grows by a fixed 0.01 per frame, not by elapsed time. With GotoTime 1 and
            // moveSpeed 2, timeScale rises 0.02 per frame and reaches 1 on the 50th frame.
            fTime += 0.01f;
            float timeScale = fTime / GotoTime * remoteAttack.moveSpeed;
            movement.Update(timeScale);
            if (timeScale >= 1f)
            {
                movement.isFinish = true;
            }
        }
        else
        {
            //이펙트 출력을 위한 부분
            finishAction(this.transform);
            Destroy(this.gameObject);
        }
    }
}
