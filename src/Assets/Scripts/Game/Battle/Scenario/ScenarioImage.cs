/*
 * Animates a UI Image from a MacroSO, a list of steps that each give per-tick movement, gravity,
 * rotation, scale and alpha changes plus a frame count. Initialzie loads one step into the fields.
 * Each FixedUpdate then calls UpdateMacro to advance them and Draw to write them to the
 * RectTransform and the Image color. When a step's frames run out, its loop_state picks the next
 * step, repeats the step, jumps to another step, or hides the object. Without a macro, the image
 * stays still in a top-left layout.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ScenarioImage : MonoBehaviour
{
    [SerializeField, ReadOnly]
    private MacroSO macro;
    private Image image;

    private int type;
    private int sequnce;
    private Vector2 move;
    private Vector2 gravity;
    private Vector2 scale = Vector2.one;
    private Vector2 randomMove;
    private float rotationZ;
    private float alpha;
    private int frame;
    private RectTransform rectTransform;

    public RectTransform RectTransform
    {
        get
        {
            if (rectTransform == null)
            {
                rectTransform = GetComponent<RectTransform>();
            }
            return rectTransform;
        }
    }

    public int OrderIndex { get; set; }

    private void FixedUpdate()
    {
        UpdateMacro();
        Draw();
    }

    public void Initialzie(MacroSO macro,int type,int sequnce)
    {
        // The first time a macro is assigned, the step is set up as type 0 whatever type the
        // caller passed.
        if(this.macro == null && macro != null)
        {
            type = 0;
        }
        this.macro = macro;

        if(macro == null)
        {
            if(image == null)
            {
                image = GetComponent<Image>();
            }
            image.color = Color.white;
            transform.localPosition = Vector3.one;
            // Vector3.up converts to (0,1), which puts the anchors and the pivot at the top-left
            // corner.
            RectTransform.anchorMin = Vector3.up; ;
            RectTransform.anchorMax = Vector3.up; ;
            RectTransform.pivot = Vector2.up;
            return;
        }

        this.sequnce = sequnce;
        switch (type)
        {
            case 0:
                gravity = Vector2.zero;
                scale = Vector2.one;
                // Starts one increment behind the target because UpdateMacro adds rot_z_plus
                // before the first Draw. For example, rot_z 1.0 with a plus of 0.1 starts at 0.9
                // and first draws 1.0. Scale below works the same way.
                rotationZ = macro[sequnce].rot_z - macro[sequnce].rot_z_plus;
                if (macro[sequnce].scale_enable == true)
                {
                    scale.x = macro[sequnce].scale_x - macro[sequnce].scale_x_plus;
                    scale.y = macro[sequnce].scale_y - macro[sequnce].scale_y_plus;
                    transform.localScale = scale;
                    transform.rotation = Quaternion.Euler(0f, 0f, rotationZ * Mathf.Rad2Deg);
                }
                break;
            // Type 4 restarts only the rotation and keeps the gravity and scale built up so far.
            case 4:
                rotationZ = macro[sequnce].rot_z - macro[sequnce].rot_z_plus;
                break;
        }

        if (macro[sequnce].rnd_move_enable == true)
        {
            // Picks a value uniformly between rnd_min and rnd_max, then divides it by 10. With min
            // −20 and max 20, this gives a fixed per-tick drift between −2 and 2 for the whole
            // step.
            randomMove.x = (Random.Range(0f, macro[sequnce].rnd_max_x - macro[sequnce].rnd_min_x) + macro[sequnce].rnd_min_x) / 10f;
            randomMove.y = (Random.Range(0f, macro[sequnce].rnd_max_y - macro[sequnce].rnd_min_y) + macro[sequnce].rnd_min_y) / 10f;
        }
        else
        {
            randomMove = Vector2.zero;
        }

        if (image == null)
        {
            image = GetComponent<Image>();
        }

        image.color = Color.white;

        if (macro[sequnce].ieffect_enable != 0)
        {
            Color color = image.color;
            alpha = macro[sequnce].ieffect_alpha;
            color.a = alpha / 255f;
            image.color = color;
        }

        if(macro.fulcrum == 0)
        {
            RectTransform.pivot = new Vector2(0f, 1f);
        }
        else
        {
            RectTransform.pivot = Vector2.one * 0.5f;
        }

        // UpdateMacro decrements before testing for below zero, so a seq_frame of 3 lasts four
        // ticks.
        frame = macro[sequnce].seq_frame;
    }

    public void SetPos(Vector2 pos)
    {
        RectTransform.anchoredPosition = pos;
        move = pos;
    }

    public Image Load(Sprite sprite)
    {
        if (image == null)
        {
            image = GetComponent<Image>();
        }
        image.sprite = sprite;
        image.SetNativeSize();
        gameObject.SetActive(true);

        return image;
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    public void UpdateMacro()
    {
        if(macro == null)
        {
            return;
        }

        if (macro[sequnce].ieffect_enable != 0)
        {
            // Alpha stays on the 0–255 scale and is clamped there, and Draw divides it by 255.
            // Starting at 128 with a plus of −16, it becomes fully transparent after 8 ticks.
            alpha += macro[sequnce].ieffect_alpha_plus;
            if (alpha < 0f)
            {
                alpha = 0f;
            }
            else if (alpha > 255f)
            {
                alpha = 255f;
            }
        }

        // Gravity acts as a velocity that grows each tick. A gravity_y of −0.5 adds −0.5, −1.0,
        // −1.5 to move.y on successive ticks, until a type 0 setup resets it.
        gravity.x += macro[sequnce].gravity_x;
        gravity.y += macro[sequnce].gravity_y;
        move.x += macro[sequnce].move_x + gravity.x + randomMove.x;
        move.y += macro[sequnce].move_y + gravity.y + randomMove.y;
        rotationZ += macro[sequnce].rot_z_plus;
        if (macro[sequnce].scale_enable == true)
        {
            scale.x += macro[sequnce].scale_x_plus;
            scale.y += macro[sequnce].scale_y_plus;
            transform.localScale = scale;
            transform.rotation = Quaternion.Euler(0f, 0f, rotationZ * Mathf.Rad2Deg);
        }
        frame--;
        if(frame < 0)
        {
            switch (macro[sequnce].loop_state)
            {
                case 0:
                    Initialzie(macro, 0, sequnce + 1);
                    break;
                case 1:
                    frame = macro[sequnce].seq_frame;
                    break;
                case 2:
                    Initialzie(macro, 0, macro[sequnce].seq_jump);
                    break;
                case 9:
                    Disable();
                    break;
            }
        }
    }

    public void Draw()
    {
        if (macro == null)
        {
            rectTransform.localScale = Vector3.one;
            return;
        }

        rectTransform.anchoredPosition = move;
        rectTransform.localScale = scale;
        // Rotation is kept in radians and converted to degrees here.
        rectTransform.rotation = Quaternion.Euler(0f, 0f, rotationZ * Mathf.Rad2Deg);

        if (macro[sequnce].ieffect_enable != 0)
        {
            Color color = image.color;
            color.a = alpha / 255f;
            image.color = color;
        }
    }
}
