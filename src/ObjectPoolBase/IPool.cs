using UnityEngine;

/// <summary>オブジェクトプール</summary>
public interface IPool<T>
{
    // 指定した数のプールを作成しプレイ待機させる
    void Prewarm(int size);
    
    // プールしてるオブジェクトを使いプレイを開始させる
    // プレイ待機中の物がなければ追加でPrewarmしてから使う
    T Request();

    // プレイ中のオブジェクトをプールに返して待機させる
    void Return(T member);
}
