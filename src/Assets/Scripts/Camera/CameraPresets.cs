/*
 * Turns a camera settings text asset into an array of Preset objects: LoadData reads a total
 * count, then parses one comma-separated line of ten numbers per preset, and the indexer and
 * Length read the result.
 */
using UnityEngine;
using System.Linq;

[CreateAssetMenu(menuName = "Scriptable Objects/Camera/Camera Presets")]
public class CameraPresets : ScriptableObject
{
    [SerializeField]private TextAsset data;
    [Space, SerializeField]private Preset[] presets = default;

    public Preset this[int i] { get => presets[i]; }
    public int Length { get => presets.Length; }

    public void LoadData()
    {
        var loader = new Init(data.text);
        var count = loader.GetInt("cameratype", "cameratype_total");

        presets = new Preset[count];
        for (int i = 0; i < presets.Length; i++)
        {
            var str = loader.GetString("cameratype", $"cameratype_{i}")
                .Split(',');
            // Short lines are padded with nulls that the next line turns into "0", and fields past
            // the tenth are dropped, so a 7-field line gets zero clip planes and FOV.
            System.Array.Resize(ref str, 10);
            str = str.Select(p => p ?? "0").ToArray();

            presets[i] = new();
            presets[i].isHoming = int.Parse(str[0]) != 0;
            presets[i].homingSpeed = float.Parse(str[1]);
            presets[i].offsetSpeed = float.Parse(str[2]);
            // Offsets and clip distances are stored in tenths: a field of 25 becomes 2.5.
            presets[i].offset.x = float.Parse(str[3]) / 10f;
            presets[i].offset.y = float.Parse(str[4]) / 10f;
            presets[i].offset.z = float.Parse(str[5]) / 10f;
            presets[i].rotationZ = float.Parse(str[6]);
            presets[i].nearClip = float.Parse(str[7]) / 10f;
            presets[i].farClip = float.Parse(str[8]) / 10f;
            presets[i].fov = float.Parse(str[9]);
        }
    }

    [System.Serializable]
    public class Preset
    {
        public bool isHoming;
        public float homingSpeed;
        public float offsetSpeed;
        public Vector3 offset;
        public float rotationZ;
        public float nearClip;
        public float farClip;
        public float fov;
    }
}
