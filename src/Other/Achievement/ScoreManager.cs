/*
 * Tracks the running score, three high scores and the furthest stage reached, and saves stage and
 * high scores to two separate text files in a "[section]" plus key=value format that Init reads
 * back. gameMode selects which high score ApplyToScore raises and GetHighScore returns: 1 and 2
 * pick the S and B values, and any other value picks the plain one. LoadHighScore is the only
 * method here that sets gameMode. SaveStage writes its file at once, but high scores reach disk
 * only when SaveHighScore is called.
 */
using System.IO;
using System.Text;
using UnityEngine;

public class ScoreManager : Singleton<ScoreManager>
{
    private int stageScore;
    private int stage;
    private int highScore;
    private int highScoreS;
    private int highScoreB;
    private int score;
    public int bossRushStage;
    public int gameMode;

    /// <summary>
    /// True once the stored stage is 8 or more.
    /// </summary>
    public bool IsUnlocked => stage >= 8;

    public void ApplyToScore(int value)
    {
        score += value;

        // The high score for the mode is raised as points arrive, e.g. highScoreS 500 and score
        // 480 + 40 = 520 makes highScoreS 520.
        switch (gameMode)
        {
            case 1: if (score > highScoreS) highScoreS = score; break;
            case 2: if (score > highScoreB) highScoreB = score; break;
            default: if (score > highScore) highScore = score; break;
        }
    }

    public void SaveStage(int stage)
    {
        // Progress is never lowered: a stage below the stored one returns without touching the
        // file.
        if (this.stage > stage)
            return;

        // Clamps to 9, e.g. stored 5 and argument 12 gives 9; after the early return the inner
        // comparison yields the argument.
        stage = (stage > 9) ? 9 : (this.stage > stage ? this.stage : stage);
        this.stage = stage;

        var text = $"[Save Data]\r\nstage={stage}";

        if (!Directory.Exists(Define.SAVE_FILE_DIRECTORY_PATH))
            Directory.CreateDirectory(Define.SAVE_FILE_DIRECTORY_PATH);

        // The StreamWriter overwrites the file, so it holds only this one section.
        using (StreamWriter file = new StreamWriter(Path.Combine(Define.SAVE_FILE_DIRECTORY_PATH, Define.SAVE_FILE_NAME)))
            file.Write(text);
    }

    public void LoadStage()
    {
        var filePath = Path.Combine(Define.SAVE_FILE_DIRECTORY_PATH, Define.SAVE_FILE_NAME);

        // Without a file the stage keeps its current value.
        if (!File.Exists(filePath))
            return;

        using (StreamReader file = new StreamReader(filePath))
        {
            Init init = new Init(file.ReadToEnd());

            stage = init.GetInt("Save Data", "stage");
            Debug.Log($"<color=yellow>save data loaded, stage = {stage}</color>");
        }
    }

    public void SaveHighScore()
    {
        StringBuilder builder = new StringBuilder();
        builder.AppendLine("[Score Data]");
        builder.AppendLine($"highScore={highScore}");
        builder.AppendLine($"highScoreS={highScoreS}");
        builder.AppendLine($"highScoreB={highScoreB}");

        if (!Directory.Exists(Define.SAVE_FILE_DIRECTORY_PATH))
            Directory.CreateDirectory(Define.SAVE_FILE_DIRECTORY_PATH);

        using (StreamWriter file = new StreamWriter(Path.Combine(Define.SAVE_FILE_DIRECTORY_PATH, Define.SCORE_FILE_NAME)))
            file.Write(builder.ToString().Replace(System.Environment.NewLine, "\r\n"));
    }

    public void LoadHighScore(int mode = 0)
    {
        // The mode is set before the file check, so it applies even when no score file exists yet.
        gameMode = mode;
        var filePath = Path.Combine(Define.SAVE_FILE_DIRECTORY_PATH, Define.SCORE_FILE_NAME);

        if (!File.Exists(filePath))
            return;

        using (StreamReader file = new StreamReader(filePath))
        {
            Init init = new Init(file.ReadToEnd());

            highScore = init.GetInt("Score Data", "highScore");
            highScoreS = init.GetInt("Score Data", "highScoreS");
            highScoreB = init.GetInt("Score Data", "highScoreB");
        }
    }

    public void ResetScore() => score = 0;

    public int GetScore() => score;

    public int GetHighScore()
    {
        switch (gameMode)
        {
            case 1: return highScoreS;
            case 2: return highScoreB;
        }
        return highScore;

    }

    /// <summary>
    /// Snapshots the running score; GetStageScore returns this value until the next call.
    /// </summary>
    public void InitStageScore() => stageScore = score;

    public int GetStageScore() => stageScore;

    public int GetStage() => stage;
}
