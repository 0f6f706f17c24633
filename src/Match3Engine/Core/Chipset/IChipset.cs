/*
 * Weighted set of chip ids: chips and extra chips are added with weights, per-id probabilities can
 * be read or set, and random ids are drawn from all chips or simple ones only.
 */
using System.Collections.Generic;
using Match3Engine.Analyzing;

namespace Match3Engine.Core.Chipset
{
  public interface IChipset
  {
    void AddChip(int num, int weight);
    void AddExtraChip(int num, int weight);
    void RemoveChip(int num);

    bool HasChip(int num);

    float GetProbability(int num);
    void SetProbability(int num, float weight);

    void Clear();
    int GetRandomChipId();
    int GetRandomSimpleChipId();

    List<KeyValuePair<int, float>> GetColorWeightlist();
  }
}
