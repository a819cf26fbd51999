using System.Collections.Generic;
using System.Windows;
using GrowLight_SW_Multi.Lights;

namespace GrowLight_SW_Multi
{
    public partial class MainWindow : Window
    {
        #region -Function Declaration
        /// <summary>
        /// Checks whether changing one channel's setting keeps the total drawn power within max,
        /// using the current settings shown in the on-screen controls. index names the channel as a
        /// string "0" to "7", and number is how many channels are summed. pwm_value chooses whether
        /// value_pwm (duty cycle) or value_dac (drive level) is the proposed new value, and online
        /// chooses between the online controls and the _off controls. Returns true when the
        /// computed max drops below zero.
        /// </summary>
        private bool Check_GUI_Data_and_Sum(string index, int number, double value_pwm, 
            double value_dac, double max, out float current, List<double> channelPower,
            bool pwm_value, bool online)
        {
            bool value = false;
            double sum = 0;

            // cal starts from the untouched budget because max itself is reduced in place further
            // down.
            double cal = max;
            double current_data_pwm = 0;
            double max_value = 0;

            // Only channels 0 to 7 have controls, so for j of 8 or more the default case skips the
            // channel. A number of zero or less leaves sum at 0. channelPower needs an entry for
            // every channel summed, or indexing it throws ArgumentOutOfRangeException.
            for (int j = 0; j < number; j++)
            {
                switch (j)
                {
                    case 0:

                        // Reset so that a channel never carries over the previous channel's
                        // readings.
                        max_value = 0;
                        current_data_pwm = 0;
                        if (online)
                        {
                            current_data_pwm = PWM_control_0.TextBoxData.Percent_Number;
                            max_value = DAC_control_0.TextBoxData.Percent_Number;
                        }
                        else
                        {
                            current_data_pwm = PWM_control_0_off.TextBoxData.Percent_Number;
                            max_value = DAC_control_0_off.TextBoxData.Percent_Number;
                        }
                        // Both readings are percentages, so their product over 10000 is the
                        // fraction of the channel's full power. Example: duty 50, drive 80 and
                        // channelPower 20 give 50*80*20/10000 = 8.
                        sum += (current_data_pwm * max_value) * channelPower[j] / 10000;

                        continue;

                    case 1:

                        max_value = 0;
                        current_data_pwm = 0;
                        if (online)
                        {
                            current_data_pwm = PWM_control_1.TextBoxData.Percent_Number;
                            max_value = DAC_control_1.TextBoxData.Percent_Number;
                        }
                        else
                        {
                            current_data_pwm = PWM_control_1_off.TextBoxData.Percent_Number;
                            max_value = DAC_control_1_off.TextBoxData.Percent_Number;
                        }
                        sum += (current_data_pwm * max_value) * channelPower[j] / 10000;
                        continue;

                    case 2:

                        max_value = 0;
                        current_data_pwm = 0;
                        if (online)
                        {
                            current_data_pwm = PWM_control_2.TextBoxData.Percent_Number;
                            max_value = DAC_control_2.TextBoxData.Percent_Number;
                        }
                        else
                        {
                            current_data_pwm = PWM_control_2_off.TextBoxData.Percent_Number;
                            max_value = DAC_control_2_off.TextBoxData.Percent_Number;
                        }
                        sum += (current_data_pwm * max_value) * channelPower[j] / 10000;

                        continue;

                    case 3:

                        max_value = 0;
                        current_data_pwm = 0;
                        if (online)
                        {
                            current_data_pwm = PWM_control_3.TextBoxData.Percent_Number;
                            max_value = DAC_control_3.TextBoxData.Percent_Number;
                        }
                        else
                        {
                            current_data_pwm = PWM_control_3_off.TextBoxData.Percent_Number;
                            max_value = DAC_control_3_off.TextBoxData.Percent_Number;
                        }
                        sum += (current_data_pwm * max_value) * channelPower[j] / 10000;

                        continue;

                    case 4:

                        max_value = 0;
                        current_data_pwm = 0;
                        if (online)
                        {
                            current_data_pwm = PWM_control_4.TextBoxData.Percent_Number;
                            max_value = DAC_control_4.TextBoxData.Percent_Number;
                        }
                        else
                        {
                            current_data_pwm = PWM_control_4_off.TextBoxData.Percent_Number;
                            max_value = DAC_control_4_off.TextBoxData.Percent_Number;
                        }
                        sum += (current_data_pwm * max_value) * channelPower[j] / 10000;

                        continue;

                    case 5:

                        max_value = 0;
                        current_data_pwm = 0;
                        if (online)
                        {
                            current_data_pwm = PWM_control_5.TextBoxData.Percent_Number;
                            max_value = DAC_control_5.TextBoxData.Percent_Number;
                        }
                        else
                        {
                            current_data_pwm = PWM_control_5_off.TextBoxData.Percent_Number;
                            max_value = DAC_control_5_off.TextBoxData.Percent_Number;
                        }
                        sum += (current_data_pwm * max_value) * channelPower[j] / 10000;

                        continue;

                    case 6:

                        max_value = 0;
                        current_data_pwm = 0;
                        if (online)
                        {
                            current_data_pwm = PWM_control_6.TextBoxData.Percent_Number;
                            max_value = DAC_control_6.TextBoxData.Percent_Number;
                        }
                        else
                        {
                            current_data_pwm = PWM_control_6_off.TextBoxData.Percent_Number;
                            max_value = DAC_control_6_off.TextBoxData.Percent_Number;
                        }
                        sum += (current_data_pwm * max_value) * channelPower[j] / 10000;

                        continue;

                    case 7:

                        max_value = 0;
                        current_data_pwm = 0;
                        if (online)
                        {
                            current_data_pwm = PWM_control_7.TextBoxData.Percent_Number;
                            max_value = DAC_control_7.TextBoxData.Percent_Number;
                        }
                        else
                        {
                            current_data_pwm = PWM_control_7_off.TextBoxData.Percent_Number;
                            max_value = DAC_control_7_off.TextBoxData.Percent_Number;
                        }
                        sum += (current_data_pwm * max_value) * channelPower[j] / 10000;

                        continue;

                    // Positions with no controls add nothing to sum.
                    default:
                        continue;

                }
            }

            // At this point sum includes the selected channel at its current setting. Each case
            // removes that share and adds the share at the proposed value.
            switch (index)
            {
                case "0":
                    max_value = 0;
                    current_data_pwm = 0;
                    if (online)
                    {
                        current_data_pwm = PWM_control_0.TextBoxData.Percent_Number;
                        max_value = DAC_control_0.TextBoxData.Percent_Number;
                    }
                    else
                    {
                        current_data_pwm = PWM_control_0_off.TextBoxData.Percent_Number;
                        max_value = DAC_control_0_off.TextBoxData.Percent_Number;
                    }
                    // Changing duty cycle, so the new share is value_pwm times the unchanged drive
                    // level.
                    if (pwm_value)
                    {
                        // A drive level of zero is treated as 0.1 percent, so the proposed duty
                        // cycle still yields a nonzero share below. The loop above used the raw
                        // zero, so sum does not include this substitution.
                        if(max_value == 0)
                        {
                            max_value = 0.1;
                        }

                        // Example: budget 100, channels 0 and 1 each with channelPower 40. Channel
                        // 0 is at duty 50 and drive 100, a share of 20, and channel 1 also has a
                        // share of 20. That makes sum 40 and the other channels 20. Raising
                        // channel 0 to duty 80 gives a new share of 32, so max = 100 - (20 + 32) =
                        // 48.
                        if (current_data_pwm < value_pwm)
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[0] / 10000) +
                                    ((value_pwm * max_value) * channelPower[0] / 10000);
                        }
                        else
                        {
                            // When the proposed value is not above the current one, the new share
                            // enters with a plus sign. max here is the budget minus the other
                            // channels plus the new share, and this figure alone decides the
                            // returned flag.
                            max -= (sum - (current_data_pwm * max_value) * channelPower[0] / 10000) -
                                    ((value_pwm * max_value) * channelPower[0] / 10000);
                        }
                        // cal always subtracts the new share, whatever the direction, which leaves
                        // the budget remaining after the change. With the numbers above that is
                        // 100 - 20 - 32 = 48. The float cast covers only the budget minus the
                        // other channels, rounding that part to single precision before the double
                        // subtraction.
                        cal = ((float)(cal - (sum - (current_data_pwm * max_value) * channelPower[0] / 10000))) -
                            (value_pwm * max_value * channelPower[0] / 10000);
                    }
                    else
                    {
                        // Changing drive level, so the new share is value_dac times the unchanged
                        // duty cycle. There is no zero substitution in this branch, so a duty
                        // cycle of 0 gives a new share of 0.
                        if (max_value < value_dac)
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[0] / 10000) +
                                    (value_dac * current_data_pwm) * channelPower[0] / 10000;
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[0] / 10000) -
                                    (value_dac * current_data_pwm) * channelPower[0] / 10000;
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * max_value) * channelPower[0] / 10000))) -
                            (value_dac * current_data_pwm * channelPower[0] / 10000);
                    }

                    // A negative max marks the proposed setting as over budget. Example: a budget
                    // of 50 with the same channels and duty raised to 100 gives 50 - (20 + 40) =
                    // -10.
                    if (max < 0)
                    {
                        value = true;
                    }
                    break;

                // Cases "1" to "7" repeat case "0" with their own controls and their own
                // channelPower entry.
                case "1":
                    max_value = 0;
                    current_data_pwm = 0;
                    if (online)
                    {
                        current_data_pwm = PWM_control_1.TextBoxData.Percent_Number;
                        max_value = DAC_control_1.TextBoxData.Percent_Number;
                    }
                    else
                    {
                        current_data_pwm = PWM_control_1_off.TextBoxData.Percent_Number;
                        max_value = DAC_control_1_off.TextBoxData.Percent_Number;
                    }
                    if (pwm_value)
                    {
                        if (max_value == 0)
                        {
                            max_value = 0.1;
                        }

                        if (current_data_pwm < value_pwm)
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[1] / 10000) +
                                    (value_pwm * max_value) * channelPower[1] / 10000;
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[1] / 10000) -
                                    (value_pwm * max_value) * channelPower[1] / 10000;
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * max_value) * channelPower[1] / 10000))) -
                            (value_pwm * max_value * channelPower[1] / 10000);
                    }
                    else
                    {
                        if (max_value < value_dac)
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[1] / 10000) +
                                    ((value_dac * current_data_pwm) * channelPower[1] / 10000);
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[1] / 10000) -
                                    ((value_dac * current_data_pwm) * channelPower[1] / 10000);
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * max_value) * channelPower[1] / 10000))) -
                            (value_dac * current_data_pwm * channelPower[1] / 10000);
                    }

                    if (max < 0)
                    {
                        value = true;
                    }
                    break;

                case "2":
                    max_value = 0;
                    current_data_pwm = 0;
                    if (online)
                    {
                        current_data_pwm = PWM_control_2.TextBoxData.Percent_Number;
                        max_value = DAC_control_2.TextBoxData.Percent_Number;
                    }
                    else
                    {
                        current_data_pwm = PWM_control_2_off.TextBoxData.Percent_Number;
                        max_value = DAC_control_2_off.TextBoxData.Percent_Number;
                    }
                    if (pwm_value)
                    {
                        if (max_value == 0)
                        {
                            max_value = 0.1;
                        }

                        if (current_data_pwm < value_pwm)
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[2] / 10000) +
                                    (value_pwm * max_value) * channelPower[2] / 10000;
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[2] / 10000) -
                                    (value_pwm * max_value) * channelPower[2] / 10000;
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * max_value) * channelPower[2] / 10000))) -
                            (value_pwm * max_value * channelPower[2] / 10000);
                    }
                    else
                    {
                        if (max_value < value_dac)
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[2] / 10000) +
                                    ((value_dac * current_data_pwm) * channelPower[2] / 10000);
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[2] / 10000) -
                                    ((value_dac * current_data_pwm) * channelPower[2] / 10000);
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * max_value) * channelPower[2] / 10000))) -
                            (value_dac * current_data_pwm * channelPower[2] / 10000);
                    }

                    if (max < 0)
                    {
                        value = true;
                    }
                    break;

                case "3":
                    max_value = 0;
                    current_data_pwm = 0;
                    if (online)
                    {
                        current_data_pwm = PWM_control_3.TextBoxData.Percent_Number;
                        max_value = DAC_control_3.TextBoxData.Percent_Number;
                    }
                    else
                    {
                        current_data_pwm = PWM_control_3_off.TextBoxData.Percent_Number;
                        max_value = DAC_control_3_off.TextBoxData.Percent_Number;
                    }
                    if (pwm_value)
                    {
                        if (max_value == 0)
                        {
                            max_value = 0.1;
                        }

                        if (current_data_pwm < value_pwm)
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[3] / 10000) +
                                    (value_pwm * max_value) * channelPower[3] / 10000;
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[3] / 10000) -
                                    (value_pwm * max_value) * channelPower[3] / 10000;
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * max_value) * channelPower[3] / 10000))) - 
                            (value_pwm * max_value * channelPower[3] / 10000);
                    }
                    else
                    {
                        if (max_value < value_dac)
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[3] / 10000) +
                                    ((value_dac * current_data_pwm) * channelPower[3] / 10000);
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[3] / 10000) -
                                    ((value_dac * current_data_pwm) * channelPower[3] / 10000);
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * max_value) * channelPower[3] / 10000))) - 
                            (value_dac * current_data_pwm * channelPower[3] / 10000);
                    }

                    if (max < 0)
                    {
                        value = true;
                    }
                    break;

                case "4":
                    max_value = 0;
                    current_data_pwm = 0;
                    if (online)
                    {
                        current_data_pwm = PWM_control_4.TextBoxData.Percent_Number;
                        max_value = DAC_control_4.TextBoxData.Percent_Number;
                    }
                    else
                    {
                        current_data_pwm = PWM_control_4_off.TextBoxData.Percent_Number;
                        max_value = DAC_control_4_off.TextBoxData.Percent_Number;
                    }
                    if (pwm_value)
                    {
                        if (max_value == 0)
                        {
                            max_value = 0.1;
                        }

                        if (current_data_pwm < value_pwm)
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[4] / 10000) +
                                    (value_pwm * max_value) * channelPower[4] / 10000;
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[4] / 10000) -
                                    (value_pwm * max_value) * channelPower[4] / 10000;
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * max_value) * channelPower[4] / 10000))) -
                            (value_pwm * max_value * channelPower[4] / 10000);
                    }
                    else
                    {
                        if (max_value < value_dac)
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[4] / 10000) +
                                    ((value_dac * current_data_pwm) * channelPower[4] / 10000);
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[4] / 10000) -
                                    ((value_dac * current_data_pwm) * channelPower[4] / 10000);
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * max_value) * channelPower[4] / 10000))) -
                            (value_dac * current_data_pwm * channelPower[4] / 10000);
                    }

                    if (max < 0)
                    {
                        value = true;
                    }
                    break;

                case "5":
                    max_value = 0;
                    current_data_pwm = 0;
                    if (online)
                    {
                        current_data_pwm = PWM_control_5.TextBoxData.Percent_Number;
                        max_value = DAC_control_5.TextBoxData.Percent_Number;
                    }
                    else
                    {
                        current_data_pwm = PWM_control_5_off.TextBoxData.Percent_Number;
                        max_value = DAC_control_5_off.TextBoxData.Percent_Number;
                    }
                    if (pwm_value)
                    {
                        if (max_value == 0)
                        {
                            max_value = 0.1;
                        }

                        if (current_data_pwm < value_pwm)
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[5] / 10000) +
                                    (value_pwm * max_value) * channelPower[5] / 10000;
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[5] / 10000) -
                                    (value_pwm * max_value) * channelPower[5] / 10000;
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm    * max_value) * channelPower[5] / 10000))) -
                            (value_pwm * max_value * channelPower[5] / 10000);
                    }
                    else
                    {
                        if (max_value < value_dac)
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[5] / 10000) +
                                    ((value_dac * current_data_pwm) * channelPower[5] / 10000);
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[5] / 10000) -
                                    ((value_dac * current_data_pwm) * channelPower[5] / 10000);
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * max_value) * channelPower[5] / 10000))) -
                            (value_dac * current_data_pwm * channelPower[5] / 10000);
                    }

                    if (max < 0)
                    {
                        value = true;
                    }
                    break;

                case "6":
                    max_value = 0;
                    current_data_pwm = 0;
                    if (online)
                    {
                        current_data_pwm = PWM_control_6.TextBoxData.Percent_Number;
                        max_value = DAC_control_6.TextBoxData.Percent_Number;
                    }
                    else
                    {
                        current_data_pwm = PWM_control_6_off.TextBoxData.Percent_Number;
                        max_value = DAC_control_6_off.TextBoxData.Percent_Number;
                    }
                    if (pwm_value)
                    {
                        if (max_value == 0)
                        {
                            max_value = 0.1;
                        }

                        if (current_data_pwm < value_pwm)
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[6] / 10000) +
                                    ((value_pwm * max_value) * channelPower[6] / 10000);
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[6] / 10000) -
                                    (value_pwm * max_value) * channelPower[6] / 10000;
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * max_value) * channelPower[6] / 10000))) -
                            (value_pwm * max_value * channelPower[6] / 10000);
                    }
                    else
                    {
                        if (max_value < value_dac)
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[6] / 10000) +
                                    ((value_dac * current_data_pwm) * channelPower[6] / 10000);
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[6] / 10000) -
                                    ((value_dac * current_data_pwm) * channelPower[6] / 10000);
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * max_value) * channelPower[6] / 10000))) -
                            (value_dac * current_data_pwm * channelPower[6] / 10000);
                    }

                    if (max < 0)
                    {
                        value = true;
                    }
                    break;

                case "7":
                    max_value = 0;
                    current_data_pwm = 0;
                    if (online)
                    {
                        current_data_pwm = PWM_control_7.TextBoxData.Percent_Number;
                        max_value = DAC_control_7.TextBoxData.Percent_Number;
                    }
                    else
                    {
                        current_data_pwm = PWM_control_7_off.TextBoxData.Percent_Number;
                        max_value = DAC_control_7_off.TextBoxData.Percent_Number;
                    }
                    if (pwm_value)
                    {
                        if (max_value == 0)
                        {
                            max_value = 0.1;
                        }

                        if (current_data_pwm < value_pwm)
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[7] / 10000) +
                                    ((value_pwm * max_value) * channelPower[7] / 10000);
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[7] / 10000) -
                                    ((value_pwm * max_value) * channelPower[7] / 10000);
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * max_value) * channelPower[7] / 10000))) -
                            (value_pwm * max_value * channelPower[7] / 10000);
                    }
                    else
                    {
                        if (max_value < value_dac)
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[7] / 10000) +
                                    ((value_dac * current_data_pwm) * channelPower[7] / 10000);
                        }
                        else
                        {
                            max -= (sum - (current_data_pwm * max_value) * channelPower[7] / 10000) -
                                    ((value_dac * current_data_pwm) * channelPower[7] / 10000);
                        }
                        cal = ((float)(cal - (sum - (current_data_pwm * max_value) * channelPower[7] / 10000))) -
                            (value_dac * current_data_pwm * channelPower[7] / 10000);
                    }

                    if (max < 0)
                    {
                        value = true;
                    }
                    break;

                // An index outside "0" to "7" leaves the flag false and hands back the full budget
                // as current.
                default:
                    cal = max;
                    break;
            }

            // When over budget, current receives the negative max, which is the amount exceeded
            // with a minus sign. Otherwise it receives cal, the power still available.
            if (value)
            {
                current = (float)(max);
            }
            else
            {
                current = (float)cal;
            }

            return value;
        }

        /// <summary>
        /// Same check as Check_GUI_Data_and_Sum, but the settings come from channel rather than
        /// from the controls. index is an int, and there is no online or offline choice.
        /// </summary>
        private bool Check_GUI_Data_and_Sum_automatic(int index, int number, double value_pwm,
            double value_dac, double max, out float current, List<double> channelPower, bool pwm_value, List<Light_Data.Channel_Data> channel)
        {
            // Without per-channel power nothing can be totalled, so this reports within budget
            // with a current of 0.
            if(channelPower == null)
            {
                current = 0;
                return false;
            }

            bool value = false;
            double sum = 0;

            double pwm_current = 0;
            double dac_current = 0;
            double cal = max;

            // There is no cap at 8 channels here. channel and channelPower both need at least
            // number entries, or indexing throws ArgumentOutOfRangeException.
            for (int j = 0; j < number; j++)
            {
                pwm_current = channel[j].PWM_Percent_number;
                dac_current = channel[j].DAC_Percent_number;

                // Same share formula as the GUI version: percent times percent over 10000, times
                // channelPower.
                sum += (pwm_current * dac_current) * channelPower[j] / 10000;

            }

            // index must be a valid position in both lists or indexing throws. There is no
            // fallback like the default case in the GUI version.
            pwm_current = channel[index].PWM_Percent_number;
            dac_current = channel[index].DAC_Percent_number;

            if (pwm_value)
            {
                // A drive level of zero is treated as 0.1 percent so a duty-cycle change still
                // produces a nonzero share. sum from the loop keeps the raw zero.
                if(dac_current == 0)
                {
                    dac_current = 0.1;
                }

                // This uses <=, so an unchanged duty cycle takes the branch that subtracts the new
                // share. The GUI version sends equal values to the branch that adds it.
                if (pwm_current <= value_pwm)
                {
                    max -= (sum - (pwm_current * dac_current) * channelPower[index] / 10000) +
                            ((value_pwm * dac_current) * channelPower[index] / 10000);
                }
                else
                {
                    // When the proposed duty cycle is lower, the new share enters with a plus
                    // sign, giving max = budget - other channels + new share.
                    max -= (sum - (pwm_current * dac_current) * channelPower[index] / 10000) -
                            ((value_pwm * dac_current) * channelPower[index] / 10000);
                }
                // cal subtracts the new share in both directions and is the remaining budget
                // reported when the check passes.
                cal = ((float)(cal - (sum - (pwm_current * dac_current) * channelPower[index] / 10000))) - 
                    (value_pwm * dac_current * channelPower[index] / 10000);
            }
            else
            {
                // The drive-level comparison is strict, the same as in the GUI version.
                if (dac_current < value_dac)
                {
                    max -= (sum - (pwm_current * dac_current) * channelPower[index] / 10000) +
                            ((value_dac * pwm_current) * channelPower[index] / 10000);
                }
                else
                {
                    max -= (sum - (pwm_current * dac_current) * channelPower[index] / 10000) -
                            ((value_dac * pwm_current) * channelPower[index] / 10000);
                }
                cal = ((float)(cal - (sum - (pwm_current * dac_current) * channelPower[index] / 10000))) - 
                    (value_dac * pwm_current * channelPower[index] / 10000);
            }

            // A negative max means the proposed setting exceeds the budget.
            if (max < 0)
            {
                value = true;
            }

            // When over budget, current receives the negative max, otherwise the remaining cal.
            if (value)
            {
                current = (float)(max);
            }
            else
            {
                current = (float)cal;
            }

            return value;
        }
        #endregion
    }
}
