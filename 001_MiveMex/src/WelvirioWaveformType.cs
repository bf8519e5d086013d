/*
 * Four waveform shapes numbered from zero: sawtooth, triangle, circular, sine.
 */
namespace MiveMex
{
    public enum WelvirioWaveformType
    {
        SAWTOOTH_WAVEFORM = 0,
        TRIANGLE_WAVEFORM = 1,
        CIRCULAR_WAVEFORM = 2,
        SINE_WAVEFORM = 3
    }
}
