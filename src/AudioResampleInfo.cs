/*
 * Audio resampling record. JoinParams only holds an array of pointers to it, all null: ffmpeg
 * resamples while joining.
 */
public struct AudioResampleInfo
{
}
