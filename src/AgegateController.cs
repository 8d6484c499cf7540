/*
 * Runs a number challenge: Start picks random digits, shows them as localized words in targetText
 * and allocates the input buffer. Digits arrive one at a time through AddInputNumber, which echoes
 * them in inputText. CheckInputNumbers compares the buffer with the target and raises
 * OnAgegatePass on an exact match, or OnAgegateError once failed checks reach maxAttemps.
 */
using UnityEngine;
using UnityEngine.UI;

public class AgegateController : CustomMono
{
    private const char targetSeparator = ','; // Use this to separate objects in a target enumeration
    private const char inputSymbol = '*'; // Use this to mark input symbols on a target enumeration

    [RedNull]
    public Text instructionText;
    [RedNull]
    public Text targetText;
    [RedNull]
    public Text inputText;

    private int currentAttemps = 0;

    private int[] targetNumbers;
    private int[] inputNumbers;

    /// <summary>
    /// Filled slots in inputNumbers; slots past it are ignored by display and comparison.
    /// </summary>
    private int inputNumberCount = 0;

    public int targetCount = 3;
    public int maxInputCount = 5;
    public int maxAttemps = 3;

    // Events
    public event System.Action OnAgegatePass;
    public event System.Action OnAgegateError;

    // Num Array

    protected virtual void GenerateRandomNumberArray(int numberCount)
    {
        targetNumbers = new int[numberCount];

        for (int i = 0; i < numberCount; i++)
        {
            // Unity's integer Random.Range excludes its upper bound, so each digit is 0 to 8.
            targetNumbers[i] = Random.Range(0, 9);
        }
    }

    /// <summary>
    /// Uses each digit's text as a localization key and joins the results with the separator and a
    /// space, e.g. {3,7,1} gives msg(3), msg(7), msg(1). The last item is added separately to avoid
    /// a trailing separator, so the array needs at least one number.
    /// </summary>
    protected virtual string GenerateStringFromNumberArray(int[] numbers, char separator = targetSeparator)
    {
        string generatedString = string.Empty;

        for (int i = 0; i < numbers.Length - 1; i++)
        {
            generatedString += LocalizationManager.getMessage(numbers[i].ToString()) + separator + " ";
        }
        generatedString += LocalizationManager.getMessage(numbers[numbers.Length - 1].ToString());

        return generatedString;
    }

    // Agegate Behaviour

    void Start()
    {
        // Keeps the target within the buffer: targetCount 7 with maxInputCount 5 becomes 5,
        // otherwise a matching answer could never be typed.
        if (targetCount > maxInputCount)
        {
            targetCount = maxInputCount;
        }
        
        inputNumbers = new int[maxInputCount];


        instructionText.text = LocalizationManager.getMessage(LocalizationManager.AGEGATE_MESSAGE);

        GenerateRandomNumberArray(targetCount);

        WriteTargetString();
    }

    protected virtual void WriteTargetString()
    {
        if (targetNumbers != null)
        {
            targetText.text = GenerateStringFromNumberArray(targetNumbers);
        }
    }

    protected virtual void WriteInputString()
    {
        string result = string.Empty;

        for (int i = 0; i < inputNumberCount; i++)
        {
            result += inputNumbers[i].ToString();
        }

        inputText.text = result;
    }

    public void AddInputNumber(int number)
    {
        // Digits past maxInputCount are dropped, but the display is still refreshed.
        if (inputNumberCount < maxInputCount)
        {
            inputNumbers[inputNumberCount++] = number;
        }

        WriteInputString();
    }

    public void CheckInputNumbers()
    {
        bool resultEquals = true;

        // Lengths must match exactly; the loop stops at the first differing digit.
        if (inputNumberCount == targetCount)
        {
            for (int i = 0; resultEquals && i < inputNumberCount; i++)
            {
                if (inputNumbers[i] != targetNumbers[i])
                {
                    resultEquals = false;
                }
            }
        }
        else
        {
            resultEquals = false;
        }

        if (resultEquals)
        {
            HandleAgegatePass();
        }
        else
        {
            currentAttemps++;
            // With maxAttemps 3, the first two failures clear the input for another try and the
            // third raises OnAgegateError, leaving the input as typed.
            if (currentAttemps >= maxAttemps)
            {
                HandleAgegateError();
            }
            else
            {
                inputNumberCount = 0;
                WriteInputString();
            }
        }
    }

    protected virtual void HandleAgegatePass()
    {
        if (OnAgegatePass != null)
        {
            OnAgegatePass();
        }
    }

    protected virtual void HandleAgegateError()
    {
        if (OnAgegateError != null)
        {
            OnAgegateError();
        }
    }
}
