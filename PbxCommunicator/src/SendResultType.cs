using PbxCommunicator.Properties;

namespace PbxCommunicator
{
  public struct SendSignalResult
  {
    public bool Value;
    public string Command;
    public string Process;
    public byte Sts;
    public ushort Errn;
    public string Message;
    public SendResultType SendResultType;
  }

  public enum SendResultType
  {
    sendNotYet, // 送信前であることを示す。設定は不可能。
    normalEnd, // 正常終了
    noData, // 送信対象データなし
    moreData, // 続けてデータ送付を求む
    error, // 異常終了 （「EN3*,STS2B0」等のエラー）
    dataSizeError, // データサイズエラー
    parityCodeError, // パリティチェックコードエラー
    timeoutOrOtherAbend, // タイムアウトやその他の原因による強制終了
    failed, // 失敗（正常終了以外、または「EN2*,STS2B0」等の定型エラー）
    commandTransmissionWaitingTimeout, // 接続先から送信されたメッセージを待ち受けている中でタイムアウトになった（再送要求より全部送信されないでタイムアウトになった場合も含む）（ NotifyErrorが呼ばれない ）
    other, // その他（例外報告が発生したなど）
    SuccessOnlyByNotIntensiveMode, // 集中モード以外でのみ成功（警告として表示する）
  }

  /// <summary>
  /// シグナル応答の代表的なエラーを定義
  /// </summary>
  public enum SendResultTypicalErrn
  {
    /// <summary>
    /// 他端末で使われているコマンドで処理を行おうとした
    /// </summary>
    commandUsedAtAnotherTerminal = 17,
    /// <summary>
    /// 該当システムでは使用できないデータ名である
    /// </summary>
    dataCannotUseInThisSystem = 18,
    /// <summary>
    /// 既に使用されているデータ名である
    /// </summary>
    dataIsAlreadyUsed = 19,
    /// <summary>
    /// 他局扱いのコマンド形式で処理を行おうとした
    /// </summary>
    transferForOtherNode = 26,
    /// <summary>
    /// 使用することができないコマンド
    /// </summary>
    cannotBeUsedCommand = 32
  }
}
