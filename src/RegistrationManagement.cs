/*
 * Gates entry to the app behind a date-limited registration record kept encrypted in PlayerPrefs.
 * Awake decrypts the record and parses it as from^to~name^number. Scene 1 loads if today's
 * yyyyMMdd lies within from..to, the name equals the product name and the number is within -20..0;
 * otherwise the prompt panel appears. The confirm button stores the typed code, or a record built
 * from the backup form, and checks again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Text;
using System;


/// <summary>
/// 测试软件 - 注册管理
/// </summary>
public class RegistrationManagement : MonoBehaviour
{
    [Header("提示信息面板")]
    [SerializeField] public GameObject chekPanel;
    [Header("输入框")]
    [SerializeField] public InputField inputField;
    [Header("确认按钮")]
    [SerializeField] public Button sureBtn;
    /// <summary>
    /// Only the first instance is kept across scene loads, but every instance still runs the check
    /// in Awake.
    /// </summary>
    static RegistrationManagement Instance;
    const string registrationCode = "REGISTRATION_CODE";
    /// <summary>
    /// These are written by VerifyTime as side effects; CheckTime reads fromDate, toDate and
    /// currentDate right after a successful check.
    /// </summary>
    int fromDate = Int32.MaxValue;
    int toDate = Int32.MinValue;
    int currentDate = Int32.MaxValue;


    [SerializeField] public string textStr;
    string exeName;

    /// <summary>
    /// Each read re-runs the full verification, reading PlayerPrefs again and overwriting the date
    /// fields.
    /// </summary>
    public bool IsCheck => VerifyTime();

    private void Awake()
    {
        if (Instance == null)
        {
            DontDestroyOnLoad(this.gameObject);
            Instance = this;
        }

        exeName = GetCurrentExeName();
        // Runs in Awake, before Start wires the button, so a valid record moves straight on to
        // scene 1.
        CheckTime();
    }


    void Start()
    {
        sureBtn.onClick.AddListener(ClickSureBtn);
    }

    /// <summary>
    /// 监测功能键的按下
    /// </summary>
    private void Update()
    {
        //功能键：d + r                   
        if (Input.GetKey(KeyCode.D) && Input.GetKeyDown(KeyCode.R))
        {
            //清除时间
            PlayerPrefs.DeleteKey(registrationCode);
            // Holding D and pressing R deletes the stored record and reloads scene 0, so the next
            // Awake finds no record and shows the prompt.
            SceneManager.LoadScene(0);
        }
    }


    /// <summary>
    /// 检测能否进入程序，进行时间跳转
    /// </summary>
    void CheckTime()
    {
        if (!IsCheck)
        {
            inputField.text = null;
            chekPanel.SetActive(true);
            Debug.Log("校验失败");
            return;
        }
        else
        {
            //记录用户实际进入时间
            if (fromDate < currentDate)
            {
                // Only when today is later than the stored start is the record re-encrypted with
                // today as its start, keeping the end date and product name and drawing a fresh
                // number in -20..0. A later run with an earlier system date then fails the
                // currentDate < fromDate check.
                string content = PwdManager.Encryption(currentDate + "^" + toDate + "~" + exeName + "^" + UnityEngine.Random.Range(-20f, 0f));
                PlayerPrefs.SetString(registrationCode, content);
            }
            chekPanel.SetActive(false);
            Debug.Log("有效期至：" + toDate);

            // Loads the scene at build index 1 on success.
            SceneManager.LoadScene(1);
        }
    }



    /// <summary>
    /// 校验时间
    /// </summary>
    /// <returns></returns>
    bool VerifyTime()
    {
        //取出压缩过的时间
        string nio = PlayerPrefs.GetString(registrationCode);
        // Every check below returns false on failure with no partial acceptance; the text must
        // split into exactly two parts at '~', and each part into exactly two at '^'.
        if (string.IsNullOrEmpty(nio))
        {
            return false;
        }

        // NowTime yields an eight-digit yyyyMMdd, so later days are larger integers and the range
        // checks below can compare plain ints.
        if (!int.TryParse(NowTime(), out currentDate))
        {
            return false;
        }

        if (string.IsNullOrEmpty(exeName))
        {
            return false;
        }

        //解密
        string textType = PwdManager.Decryption(nio);
        if (string.IsNullOrEmpty(textType))
        {
            return false;
        }
        // Only text with exactly one '~' passes; the left part carries the two dates and the right
        // part the product name and number.
        string[] textArray = textType.Split('~');
        if (textArray == null || textArray.Length != 2)
        {
            return false;
        }

        if (string.IsNullOrEmpty(textArray[1]))
        {
            return false;
        }
        //EXE名字+^+计算时间
        string[] secArray = textArray[1].Split('^');
        if (secArray == null || secArray.Length != 2)
        {
            return false;
        }

        if (string.IsNullOrEmpty(secArray[0]) || string.IsNullOrEmpty(secArray[1]))
        {
            return false;
        }

        // The record is tied to Application.productName, so a code made under another product name
        // is refused.
        if (secArray[0] != exeName)
        {
            return false;
        }
        //^后面的值应该在-20到0之间
        float point = 100f;
        // The initial 100 is always overwritten by TryParse. Parsing uses the current culture, as
        // the float was formatted with it when the record was written in CheckTime.
        if (!float.TryParse(secArray[1], out point))
        {
            return false;
        }

        if (point < -20f || point > 0f)
        {
            return false;
        }
        if (string.IsNullOrEmpty(textArray[0]))
        {
            return false;
        }
        string[] threeArray = textArray[0].Split('^');
        if (threeArray == null || threeArray.Length != 2)
        {
            return false;
        }

        // These field writes stick even if a later check fails.
        if (!int.TryParse(threeArray[0], out fromDate))
        {
            return false;
        }
        if (!int.TryParse(threeArray[1], out toDate))
        {
            return false;
        }

        if (fromDate > toDate)
        {
            return false;
        }

        // Both bounds are inclusive, so the first and last day of the range pass.
        if (currentDate > toDate)
        {
            return false;
        }
        if (currentDate < fromDate)
        {
            return false;
        }

        return true;
    }


    /// <summary>
    /// 获取当前可执行文件名称
    /// </summary>
    /// <returns></returns>
    string GetCurrentExeName()
    {
        // Returns the product name from player settings, not the file name of the running
        // executable.
        return Application.productName;
    }

    /// <summary>
    /// 获取当日时间
    /// </summary>
    /// <returns></returns>
    string NowTime()
    {
        // Uses local time; month and day are padded to two digits, so month 3 and day 7 become 03
        // and 07 and the string keeps a fixed width.
        DateTime date = DateTime.Now;
        string month = date.Month.ToString();
        if (month.Length < 2)
        {
            month = "0" + month;
        }
        string day = date.Day.ToString();
        if (day.Length < 2)
        {
            day = "0" + day;
        }

        string nowString = date.Year.ToString() + month + day;
        Debug.Log("今日：" + nowString);
        return nowString;
    }

    void ClickSureBtn()
    {
        if (inputField == null)
        {
            return;
        }
        // By default, the trimmed input itself is stored as the encrypted record.
        string textType = inputField.text.Trim();
        // This gives yyyyMMdd only when the culture's long date pattern uses the 年/月/日 form; any
        // other form leaves extra characters, and the backup prefix cannot match.
        string currentDate = GetDate(DateTime.Now.ToString("D"));
        // Splits the untrimmed text on single spaces, so a leading or doubled space changes the
        // part count and the backup form is not recognized.
        string[] contentStrings = inputField.text.Split(' ');

        //备用密钥
        if (contentStrings.Length == 2 && contentStrings[0] == "BACKUP_KEY-" + currentDate)
        {
            // A backup entry is a fixed prefix plus today's yyyyMMdd, a space, and an end date. It
            // becomes a record with a fixed start date, that end date, the product name, and a
            // whole number in -20..-1 (Random.Range with ints excludes the upper bound).
            textType = PwdManager.Encryption(string.Format("{0}^{1}~{2}^{3}",
                GetDate("2022年07月28日"),
                contentStrings[1], GetCurrentExeName(), UnityEngine.Random.Range(-20, 0)));
        }

        // Blank input or an encryption failure stops here, leaving the stored record unchanged.
        if (string.IsNullOrEmpty(textType))
        {
            return;
        }

        PlayerPrefs.SetString(registrationCode, textType);
        // Re-runs the whole check, so a code that fails verification shows the panel again.
        CheckTime();
    }



    /// <summary>
    /// 个位数时间补0；注意DateTime.Now.ToString("D")是XXXX年X月X日
    /// </summary>
    /// <param name="date"></param>
    /// <returns></returns>
    string GetDate(string date)
    {
        // Turns the 年/月/日 text into dash-separated parts and pads each part after the year to two
        // digits. The parts are then joined with no separator, so month 3 and day 7 become 03 and
        // 07.
        date = date.Replace("年", "-").Replace("月", "-").Replace("日", "");
        string[] array = date.Split('-');
        for (int i = 1; i < array.Length; i++)
        {
            if (array[i].Length != 2)
            {
                array[i] = "0" + array[i];
            }
        }
        date = "";
        for (int i = 0; i < array.Length; i++)
        {
            date += array[i];
        }
        return date;
    }


}
